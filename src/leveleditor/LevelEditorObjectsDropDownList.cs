/*
 * Objects drop-down that draws a preview icon, either a scaled mesh animation or a spot, in each
 * button's MeshPlaceHolder. Two lists parallel to the buttons record, for each button, the
 * resource name shown and the icon object. Setting the same name again does nothing; setting a new
 * name destroys the old icon first.
 */
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;
using System.Collections.Generic;
using UnityEngine;

namespace ni.leveleditor
{
    public class LevelEditorObjectsDropDownList : NIDropDownList
    {
        List<Str> myResNames;
        List<BaseObject> myIcons;

        public LevelEditorObjectsDropDownList()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

            // Both lists are sized to the button count at creation, so any index passed to setMesh
            // or setSpot must be below that count.
            myResNames = new List<Str>(myDropdownListButtons.Count);
            myIcons = new List<BaseObject>(myDropdownListButtons.Count);

            for (int i = 0; i < myDropdownListButtons.Count; i++)
            {
                myResNames.Add(Str.Empty);
                myIcons.Add(null);
            }
        }

        public void setMesh(int index, Str resName, Vector2 extents)
        {
            if (!myResNames[index].Equals(resName))
            {
                if (myIcons[index] != null)
                {
                    myIcons[index].destroy();
                }

                myResNames[index] = resName;

                DisplayObject placeHolder = myDropdownListButtons[index].getChildByName<DisplayObject>("MeshPlaceHolder");
                if (placeHolder != null)
                {
                    MeshAnimator anim = MeshAnimator.createFromResource(resName, false);
                    anim.setSequence(anim.getDefaultSequence());
                    placeHolder.addChild(anim.getBaseObject(), new Vector3());
                    Bounds bounds = anim.recalculateBounds();

                    float scale = 1f;
                    if (bounds.extents.x != 0 && bounds.extents.y != 0)
                    {
                        // The mesh is scaled to fit inside both half-extents while keeping its
                        // aspect ratio: for 0.24 by 0.24 and bounds of 0.48 by 0.12, scale =
                        // min(0.5, 2) = 0.5. A zero extent keeps a scale of 1 rather than dividing
                        // by zero.
                        scale = Mathf.Min(extents.x / bounds.extents.x, extents.y / bounds.extents.y);
                    }

                    anim.getBaseObject().transform.localScale *= scale;
                    // Shifts the mesh by its scaled bounds centre so the mesh is centred on the
                    // placeholder.
                    anim.getBaseObject().transform.position -= bounds.center * scale;
                    myIcons[index] = anim.getBaseObject();
                }
            }
        }

        public void setSpot(int index, int spotType)
        {
            // Spots use a "spot" + type key so they share one name list with meshes; a spot and a
            // mesh on the same button replace each other.
            Str resName = Str.create("spot" + spotType);

            if (!myResNames[index].Equals(resName))
            {
                if (myIcons[index] != null)
                {
                    myIcons[index].destroy();
                }

                DisplayObject placeHolder = myDropdownListButtons[index].getChildByName<DisplayObject>("MeshPlaceHolder");
                if (placeHolder != null)
                {
                    myResNames[index] = resName;
                    Spot spot = createObject<Spot>();
                    spot.setup(0.16f, true);
                    spot.setType(spotType);
                    placeHolder.addChild(spot.getBaseObject(), new Vector3());
                    myIcons[index] = spot.getBaseObject();
                }
            }
        }
    } // class LevelEditorObjectsDropDownList
} // namespace ni.leveleditor
