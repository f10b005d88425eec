/*
 * Editor panel that lists the selected entity's dots in a dropdown and keeps the list and dot
 * selection in sync both ways. Choosing an item selects that dot through the entity's serializer.
 * A DotSelectedEvent moves the dropdown to the matching item.
 */
using System.Collections.Generic;
using ni.leveleditor;
using ni.ui;
using ni.utils.str;
using ni.events;
using ni.game.spots;
using ni.ee;
using ni.ee.components;

namespace ni.leveleditor
{
	public class DotsListPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorDotsListPanel = Str.create( "Data/windows/EditorDotsListPanel" );
		private static readonly Str str_SelectDot = Str.create( "<< Select dot >>" );

		LevelEditorObjectsDropDownList myDropdownList;
		List<Dot> myDots;

		///////////////////////////////////////////////////////////////////

		protected override void onCreated()
		{
			// myComponentPanelName and myPanel are set before base.onCreated(), so both are in
			// place when the base method runs.
			myComponentPanelName = "DotsComponent";

			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>( "DotsListPanel" );
			myPanel.loadFromFile( strEditorDotsListPanel );
			addChild( myPanel );

			base.onCreated();

			myDropdownList = getChildByName<LevelEditorObjectsDropDownList>( "DotsList" );
			myDropdownList.setOnSelectItemDelegate( delegate ()
			{
				Entity selectedEntity = CheatManager.getEditor().getSelectedEntity();
				if ( selectedEntity != null )
				{
					int selectedIndex = myDropdownList.getSelectedItemIndex();
					// Item 0 is the "<< Select dot >>" placeholder, so item n maps to myDots[n -
					// 1]. With dots [A, B], item 2 selects B. Choosing the placeholder reselects
					// the entity itself.
					if ( selectedIndex > 0 )
					{
						Dot dot = myDots[ selectedIndex - 1 ];
						SerializerComponent serializerComponent = selectedEntity.getComponent<SerializerComponent>( SerializerComponent.index );
						serializerComponent.mySerializer.selectDot( dot );
					}
					else
					{
						CheatManager.getEditor().reSelectEntity( selectedEntity );
					}
				}
			} );

			listenEvents<DotSelectedEvent>( delegate ( DotSelectedEvent evt )
			{
				if ( myDots != null )
				{
					// Events that arrive before initialize, or for dots not in this list, leave
					// the dropdown unchanged.
					int index = myDots.IndexOf( evt.dot );
					if ( index != -1 )
					{
						myDropdownList.setSelectedItemIndex( index + 1 );
					}
				}
			} );
		}

		///////////////////////////////////////////////////////////////////

		public void initialize( List<Dot> dots )
		{
			// A folded panel skips the rebuild and keeps its previous dots and items.
			if ( checkIsFolded() )
			{
				return;
			}

			myDots = dots;

			List<Str> ids = new List<Str>();
			ids.Add( str_SelectDot );
			for ( int i = 0; i < dots.Count; ++i )
			{
				ids.Add( Str.create( "id#" + dots[ i ].myId + " " + dots[ i ].myData ) );
			}
			myDropdownList.initialize( ids );

			// Restores the editor's current dot in the new list. A dot missing from the list
			// leaves the selection where the dropdown's initialize put it.
			Dot selectedDot = CheatManager.getEditor().mySelectedDot;
			if ( selectedDot != null )
			{
				int index = myDots.IndexOf( selectedDot );
				if ( index != -1 )
				{
					myDropdownList.setSelectedItemIndex( index + 1 );
				}
			}
			else
			{
				myDropdownList.setSelectedItemIndex( 0 );
			}
		}
	};
}
