/*
 * Editor panel with three indicators showing whether a game object descriptor exists for the
 * selected entity at three levels of detail. The levels are its sprite name, sprite plus current
 * sequence, and sprite plus sequence plus object name. initialize() looks up each key in the
 * descriptor manager and tints the indicator by the result. When a descriptor is found, the
 * indicator becomes clickable and opens that descriptor's .txt file. The panel expects the level
 * editor to exist and have a selected entity.
 */
using ni.game.based;
using ni.game.logic;
using ni.ui;
using UnityEngine;
using ni.ee;
using ni.ee.components;
using ni.io.file;
using ni.utils.str;

namespace ni.leveleditor
{
	public class DescriptorIndicatorPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorDescriptorIndicatorPanelPath = Str.create( "Data/Windows/EditorDescriptorIndicatorPanel" );


		MeshAnimatorObject myDescriptorIndicatorName;
		MeshAnimatorObject myDescriptorIndicatorSequence;
		MeshAnimatorObject myDescriptorIndicatorObjName;

		///////////////////////////////////////////////////////////////////

		protected override void onCreated()
		{
			// Loading and attaching the layout first lets the getChildByName lookups below find
			// the indicators it contains.
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>( "DescriptorIndicatorPanel" );
			myPanel.loadFromFile( strEditorDescriptorIndicatorPanelPath );
			addChild( myPanel );

			myDescriptorIndicatorName = getChildByName<MeshAnimatorObject>( "DescriptorIndicatorName" );
			myDescriptorIndicatorSequence = getChildByName<MeshAnimatorObject>( "DescriptorIndicatorSequence" );
			myDescriptorIndicatorObjName = getChildByName<MeshAnimatorObject>( "DescriptorIndicatorObjName" );
		}

		///////////////////////////////////////////////////////////////////

		public void initialize()
		{
			MeshAnimatorComponent meshAnimatorComponent = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>( MeshAnimatorComponent.index );
			// For an entity without a mesh animator, the indicators keep whatever state the
			// previous call left.
			if ( meshAnimatorComponent == null )
			{
				return;
			}

			NameComponent name = CheatManager.getEditor().getSelectedEntity().getComponent<NameComponent>( NameComponent.index );

			Str spriteNameStr = meshAnimatorComponent.meshAnimator.getName();
			string spriteName = spriteNameStr.String;
			string sequenceName = meshAnimatorComponent.meshAnimator.getCurrentSequenceName();
			// Keys are nested: sprite "Tree", sequence "idle" and object "oak" give "Tree",
			// "Tree#idle" and "Tree#idle$oak". They are checked from most to least specific.
			string sequenceKeyName = spriteName + "#" + sequenceName;
			string spriteNameAndObjName = sequenceKeyName + "$" + name.Name;

			GameObjectDescriptor descriptor = Core.gameObjectDescriptorManager.getGameObjectDescriptor( Str.create( spriteNameAndObjName ) );
			if ( descriptor != null )
			{
				// A found descriptor gets a -0.3 shift in the first HSLA component and a collider.
				// Its click listener opens Application.dataPath + "/" + fileName + ".txt". A
				// missing one gets +0.3 and loses its collider. The same pattern repeats for the
				// other two keys.
				myDescriptorIndicatorObjName.myMeshAnimator.setHSLA( new Vector4( -0.3f, 0.0f, 0.0f, 1.0f ) );
				myDescriptorIndicatorObjName.myMeshAnimator.addCollider();
				string fileName = Core.getBootManager().getGameDataModel().getGameObjectDescriptorFileName( descriptor );
				myDescriptorIndicatorObjName.myMeshAnimator.setLBClickListener( delegate ()
				{
					FileUtils.showInExplorer( Application.dataPath + "/" + fileName + ".txt" );
				} );
			}
			else
			{
				myDescriptorIndicatorObjName.myMeshAnimator.setHSLA( new Vector4( 0.3f, 0.0f, 0.0f, 1.0f ) );
				myDescriptorIndicatorObjName.myMeshAnimator.removeCollider();
			}

			descriptor = Core.gameObjectDescriptorManager.getGameObjectDescriptor( Str.create( sequenceKeyName ) );
			if ( descriptor != null )
			{
				myDescriptorIndicatorSequence.myMeshAnimator.setHSLA( new Vector4( -0.3f, 0.0f, 0.0f, 1.0f ) );
				myDescriptorIndicatorSequence.myMeshAnimator.addCollider();
				string fileName = Core.getBootManager().getGameDataModel().getGameObjectDescriptorFileName( descriptor );
				myDescriptorIndicatorSequence.myMeshAnimator.setLBClickListener( delegate ()
				{
					FileUtils.showInExplorer( Application.dataPath + "/" + fileName + ".txt" );
				} );
			}
			else
			{
				myDescriptorIndicatorSequence.myMeshAnimator.setHSLA( new Vector4( 0.3f, 0.0f, 0.0f, 1.0f ) );
				myDescriptorIndicatorSequence.myMeshAnimator.removeCollider();
			}

			descriptor = Core.gameObjectDescriptorManager.getGameObjectDescriptor( spriteNameStr );
			if ( descriptor != null )
			{
				myDescriptorIndicatorName.myMeshAnimator.setHSLA( new Vector4( -0.3f, 0.0f, 0.0f, 1.0f ) );
				myDescriptorIndicatorName.myMeshAnimator.addCollider();
				string fileName = Core.getBootManager().getGameDataModel().getGameObjectDescriptorFileName( descriptor );
				myDescriptorIndicatorName.myMeshAnimator.setLBClickListener( delegate ()
				{
					FileUtils.showInExplorer( Application.dataPath + "/" + fileName + ".txt" );
				} );
			}
			else
			{
				myDescriptorIndicatorName.myMeshAnimator.setHSLA( new Vector4( 0.3f, 0.0f, 0.0f, 1.0f ) );
				myDescriptorIndicatorName.myMeshAnimator.removeCollider();
			}
		}
	};
}
