/*
 * Lays out item views in a grid while creating views only for the rows that fit the bounds, plus
 * one buffer row, and recycles those rows as the content scrolls. setParameters, setBounds and
 * setGridItemTemplate supply the inputs, and setup builds the views and sizes the content from the
 * first item. After the content's y position changes, changePosition turns the offset into a top
 * row index and moves rows by changing their ids. Each GridRow places its items from its id and
 * calls the provide-view delegate for each cell index inside the item count, hiding the cells past
 * it.
 */
using ni.ee;
using ni.reflect;
using ni.ui;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace ni.game.based.ui
{
    public class GridLayout : BaseObject, IGridLayout
    {
        /// <summary>
        /// setup divides by this, so it must not be zero.
        /// </summary>
        private uint myColumnCount = 1;
        private uint myRowCount = 1;
        private float myColumnGap;
        private float myRowGap;
        /// <summary>
        /// setup adds to this rather than replacing it, and resetContent sets it back to zero.
        /// </summary>
        private uint myItemsCount;
        /// <summary>
        /// Keys are row ids. After setup, and after each changePosition, the keys run from
        /// myTopIndex+1 to myTopIndex+myRows.Count.
        /// </summary>
        private Dictionary<int, GridRow> myRows = new Dictionary<int, GridRow>();
        /// <summary>
        /// This row always carries the id myTopIndex. It is null when every item fits in the
        /// visible rows, which turns recycling off.
        /// </summary>
        private GridRow myBufferRow;
        private float myItemHeight;
        private float myBoundsWidth;
        private float myBoundsHeight;
        private uint myVisibleColumns;
        private uint myVisibleRows;
        private string GRID_ITEM = string.Empty;
        private OnProvideViewDelegate myOnProvideView;
        private List<IWindowControl> myItems = new List<IWindowControl>();
        private NIScroll myScrollControl;

        public GridLayout()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();
            registerForUpdates();
        }

        public uint getVisibleRows()
        {
            return myVisibleRows;
        }

        public uint getRowCount()
        {
            return myRowCount;
        }

        public void setBounds(float width, float height)
        {
            myBoundsWidth = width;
            myBoundsHeight = height;
        }

        /// <summary>
        /// Drops all rows and views so that setup can run again; setup adds key 0 with
        /// Dictionary.Add, which throws on a duplicate key if this step is skipped.
        /// </summary>
        public void resetContent()
        {
            myRows = new Dictionary<int, GridRow>();
            myItems = new List<IWindowControl>();
            myBufferRow = null;
            myTopIndex = -1;
            myItemsCount = 0;

            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                destroy(child.gameObject);
            }
        }

        /// <summary>
        /// The first view is created up front so that its size can fix the row height and the
        /// visible row count before the other views are made.
        /// </summary>
        public void setup(uint count, OnProvideViewDelegate onProvideView)
        {
            myOnProvideView = onProvideView;
            myItemsCount += count;
            var gridItem = addItem();

            // Rounds up. For 10 items in 3 columns, 10/3 = 3 with a remainder, so 4 rows.
            myRowCount = myItemsCount / myColumnCount;

            if (myItemsCount % myColumnCount != 0)
            {
                ++myRowCount;
            }

            GridRow gridRow = new GridRow(0, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this);
            myRows.Add(0, gridRow);
            gridRow.addItem(gridItem);

            // The row pitch includes the gap, and the last row has no gap below it. With an item
            // height of 100 and a gap of 10, 4 rows give 4*110-10 = 430.
            myItemHeight = gridItem.getWindowHeight() + myRowGap;
            float height = myRowCount * myItemHeight;
            if (myRowCount > 0)
            {
                height -= myRowGap;
            }

            setWindowHeight(height);

            myVisibleColumns = (uint)(myBoundsWidth / (gridItem.getWindowWidth() + myColumnGap));
            // One extra row covers a partly visible row. Bounds of 300 with a pitch of 110 give
            // 2+1 = 3 rows.
            myVisibleRows = (uint)(myBoundsHeight / myItemHeight) + 1;
            for (uint j = 1; j < myVisibleRows; ++j)
            {
                myRows.Add((int)j, new GridRow((int)j, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this));
            }

            // Set to the full column count so every row slot is filled; horizontal
            // virtualization is never done.
            if (myVisibleColumns != myColumnCount)
            {
                myVisibleColumns = myColumnCount;
            }

            // With 3 columns and 3 rows, 9 views are loaded. That is no more than 10 items, so a
            // buffer row of 3 more views is made, for 12 views in total.
            uint loadItemsCount = myVisibleColumns * myVisibleRows;

            if (loadItemsCount > myItemsCount)
            {
                loadItemsCount = myItemsCount;
            }
            else
            {
                myBufferRow = new GridRow(-1, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this);
            }

            // Starts at 1 because view 0 already sits in row 0; view j goes to row j/columns.
            for (uint j = 1; j < loadItemsCount; ++j)
            {
                gridItem = addItem();
                uint rowIndex = j / myColumnCount;
                myRows[(int)rowIndex].addItem(gridItem);
            }

            if (myBufferRow != null)
            {
                for (uint columnIndex = 0; columnIndex < myColumnCount; ++columnIndex)
                {
                    gridItem = addItem();
                    myBufferRow.addItem(gridItem);
                }

                myBufferRow.setPositions(true);
            }

            for (int i = 0; i < myRows.Count; ++i)
            {
                GridRow gridRowElement = myRows[i];
                gridRowElement.setPositions(true);
            }

            // When all rows fit, the wheel is turned off, and scrolling stays enabled only if the
            // content is still taller than the bounds.
            if (myScrollControl != null)
            {
                if (getRowCount() <= getVisibleRows())
                {
                    myScrollControl.IsWheelEnabled = false;
                    myScrollControl.setEnabled(getWindowHeight() > myBoundsHeight);
                }
                else
                {
                    myScrollControl.IsWheelEnabled = true;
                }
            }
        }

        public void setWheelEnabled(bool isWheelEnabled)
        {
            myScrollControl.IsWheelEnabled = isWheelEnabled;
        }

        public bool getWheelEnabled()
        {
            return myScrollControl.IsWheelEnabled;
        }

        private BaseObject addItem()
        {
            BaseObject baseObject = Core.windowManager.loadWindowControl<BaseObject>(getGridItemTemplate());
            myItems.Add(baseObject);
            // Views go on the SlideArea layer, the layer that NISlideArea gives its offscreen
            // camera.
            baseObject.transform.setLayerDeep(LayerMask.NameToLayer("SlideArea"));
            addWindowChild(baseObject);
            return baseObject;
        }

        /// <summary>
        /// Returns null when the index is in range but not currently held by any row's views.
        /// </summary>
        public IWindowControl getVisibleItemView(int index)
        {
            if (index < 0 || index >= myItemsCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            IWindowControl result = null;

            if (myBufferRow != null)
            {
                result = myBufferRow.getVisibleItemView(index);
            }

            if (result == null)
            {
                foreach (GridRow gridRow in myRows.Values)
                {
                    result = gridRow.getVisibleItemView(index);
                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        public class GridRow
        {
            private int myRowId;
            private uint myColumnCount;
            private List<IWindowControl> myItems = new List<IWindowControl>();
            private float myColumnGap;
            private float myRowGap;
            private OnProvideViewDelegate myOnProvideView;
            private GridLayout myGridLayout;

            public GridRow(int rowId, uint columnCount, float columnGap, float rowGap, OnProvideViewDelegate onProvideView, GridLayout gridLayout)
            {
                myGridLayout = gridLayout;
                myOnProvideView = onProvideView;
                myRowId = rowId;
                myColumnCount = columnCount;
                myColumnGap = columnGap;
                myRowGap = rowGap;
            }

            /// <summary>
            /// The provide-view delegate is called again only when the id actually changes.
            /// </summary>
            public void setId(int rowId)
            {
                int oldId = myRowId;
                myRowId = rowId;

                setPositions(oldId != rowId);
            }

            public IWindowControl getVisibleItemView(int index)
            {
                // Cell index = rowId*columns + column; row 2 with 3 columns covers 6 to 8, and the
                // first buffer row (id -1) covers -3 to -1.
                for (uint i = 0; i < myColumnCount && i < myItems.Count; ++i)
                {
                    int currentId = (int)(myRowId * myColumnCount + i);
                    if (index == currentId)
                    {
                        return (myItems[(int)i]);
                    }
                }

                return null;
            }

            public void addItem(IWindowControl item)
            {
                myItems.Add(item);
            }

            public void setPositions(bool callUpdateDelegates)
            {
                for (uint i = 0; i < myColumnCount && i < myItems.Count; ++i)
                {
                    var gridItem = myItems[(int)i];
                    gridItem.setWindowX(i * (gridItem.getWindowWidth() + myColumnGap));
                    gridItem.setWindowY(myRowId * (gridItem.getWindowHeight() + myRowGap));
                    if (callUpdateDelegates)
                    {
                        int currentId = (int)(myRowId * myColumnCount + i);
                        // Cells with no item, such as every cell of row -1 or those past the last
                        // item, are hidden instead of filled.
                        if (currentId > -1 && currentId < myGridLayout.myItemsCount)
                        {
                            myOnProvideView(currentId, gridItem);
                            gridItem.getBaseObject().setActive(true);
                        }
                        else
                        {
                            gridItem.getBaseObject().setActive(false);
                        }
                    }
                }
            }
        }

        public void setGridItemTemplate(string templatePath)
        {
            GRID_ITEM = templatePath;
        }

        public string getGridItemTemplate()
        {
            return GRID_ITEM;
        }

        /// <summary>
        /// The row count passed here is replaced by the count that setup computes.
        /// </summary>
        public void setParameters(uint columns, uint rows, float columnGap, float rowGap)
        {
            myColumnCount = columns;
            myRowCount = rows;
            myColumnGap = columnGap;
            myRowGap = rowGap;
        }

        private int myTopIndex = -1;

        /// <summary>
        /// Only acts when a buffer row exists. With a pitch of 110 and y = -250, index = 2, so row
        /// 2 is the buffer row and rows 3 and up follow it. An offset of 0 or above gives -1.
        /// </summary>
        public void changePosition()
        {
            if (myBufferRow != null)
            {
                float itemY = -getWindowY();
                int index = -1;

                if (itemY > 0)
                {
                    index = (int)(itemY / myItemHeight);
                }

                int delta = myTopIndex - index;
                if (delta == 0)
                {
                    return;
                }
                else if (delta == -1)
                {
                    GridRow rowBuffer = myBufferRow;
                    int newIndex = myTopIndex + myRows.Count + 1;
                    myBufferRow = myRows[index];
                    myRows.Remove(index);
                    myRows.Add(newIndex, rowBuffer);
                    rowBuffer.setId(newIndex);
                }
                else if (delta == 1)
                {
                    GridRow rowBuffer = myBufferRow;
                    int newIndex = myTopIndex - 1;
                    myBufferRow = myRows[myTopIndex + myRows.Count];
                    myBufferRow.setId(newIndex);
                    myRows.Remove(myTopIndex + myRows.Count);
                    myRows.Add(myTopIndex, rowBuffer);
                }
                else
                {
                    Dictionary<int, GridRow> newRows = new Dictionary<int, GridRow>();
                    myTopIndex = index;
                    int newIndex = index + 1;
                    foreach (var row in myRows.Values)
                    {
                        newRows.Add(newIndex, row);
                        row.setId(newIndex);
                        ++newIndex;
                    }

                    myBufferRow.setId(myTopIndex);

                    myRows = newRows;
                }

                myTopIndex = index;
            }
        }

        protected override void onApplyModifications()
        {
            base.onApplyModifications();
        }

        protected override void onUpdateEvent()
        {
        }

        public void setScrollControl(NIScroll scrollControl)
        {
            myScrollControl = scrollControl;
        }
    }
}
