/*
 * Debug settings window whose onCreated binds each checkbox to a setting. These are debug stats on
 * the boot manager, spot visibility, the tutorial and comics/dialog flags in DebugConfig, and the
 * frame-rate cap in QualitySettings and Application. Each box starts from the current value and
 * gets a listener that writes its new state back. The stats, spots, tutorials and comics boxes are
 * skipped when absent. The three FPS boxes are looked up without checks and act as one exclusive
 * group.
 */
using ni.game.based;
using ni.events;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using ni.game.based.ui;
using ni.ee;
using ni.ee.components;
using ni.algo.collection;
using ni.utils.debug;

namespace ni.leveleditor
{
	public class CheatPropertiesWindow : UIWindowBase
	{
		NICheckboxMesh myDebugStatsCheckbox;
		NICheckboxMesh myMaxFPSCheckbox;
		NICheckboxMesh my30FPSCheckbox;
		NICheckboxMesh my60FPSCheckbox;
		NICheckboxMesh myShowSpotsCheckbox;
		NICheckboxMesh myShowTutorialsCheckbox;
		NICheckboxMesh myShowComicsAndDialogsCheckbox;

		///////////////////////////////////////////////////////////////////

		protected override void onCreated()
		{
			base.onCreated();

			myDebugStatsCheckbox = getChildByName<NICheckboxMesh>( "DebugStatsCheckbox" );
			if ( myDebugStatsCheckbox != null )
			{
				myDebugStatsCheckbox.setChecked( Core.getBootManager().isDebugStatsShown() );
				myDebugStatsCheckbox.addListener( delegate ( NIButtonBaseMesh btn )
				{
					Core.getBootManager().showDebugStats( myDebugStatsCheckbox.isChecked() );
				} );
			}

			myShowSpotsCheckbox = getChildByName<NICheckboxMesh>( "ShowSpotsCheckbox" );
			if ( myShowSpotsCheckbox != null )
			{
				// Starts checked in editor mode, when the stored setting is true (default true),
				// or when the first spot's renderer is currently enabled.
				myShowSpotsCheckbox.setChecked( Core.EDITOR_MODE || DebugConfig.getBool( "ShowSpotsInPlayMode", true ) || isSpotsVisible() );
				myShowSpotsCheckbox.addListener( delegate ( NIButtonBaseMesh btn )
				{
					// Only play mode lets this box change spot visibility. In editor mode a click
					// is undone by re-checking it, so the box always reads checked there.
					if ( !Core.EDITOR_MODE )
					{
						EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
						if ( levelObject != null )
						{
							AutoArray<Entity> spots = levelObject.getSpots();
							for ( int i = 0; i < spots.size(); ++i )
							{
								Entity spot = spots[ i ];
								SpotComponent spotComponent = spot.getComponent<SpotComponent>( SpotComponent.index );
								// Every spot's MeshRenderer is set alike, then the choice is
								// stored under ShowSpotsInPlayMode, which the initial state above
								// reads.
								Renderer r = spotComponent.mySpot.GetComponent<MeshRenderer>();
								r.enabled = myShowSpotsCheckbox.isChecked();
							}
						}
						DebugConfig.setBool( "ShowSpotsInPlayMode", myShowSpotsCheckbox.isChecked() );
					}
					else
					{
						myShowSpotsCheckbox.setChecked( true );
					}
				} );
			}

			myShowTutorialsCheckbox = getChildByName<NICheckboxMesh>( "ShowTutorialsCheckbox" );
			if ( myShowTutorialsCheckbox != null )
			{
				myShowTutorialsCheckbox.setChecked( DebugConfig.getBool( "AlwaysShowTutorials", false ) );
				myShowTutorialsCheckbox.addListener( delegate ( NIButtonBaseMesh btn )
				{
					DebugConfig.setBool( "AlwaysShowTutorials", myShowTutorialsCheckbox.isChecked() );
				} );
			}

			myMaxFPSCheckbox = getChildByName<NICheckboxMesh>( "FPSCheckbox0" );
			// Max FPS means vSync off and targetFrameRate -1. If vSyncCount is non-zero when the
			// window opens, none of the three boxes starts checked.
			myMaxFPSCheckbox.setChecked( QualitySettings.vSyncCount == 0 && Application.targetFrameRate == -1 );
			// This listener reads my30FPSCheckbox and my60FPSCheckbox, which are assigned further
			// down. That works because it only runs on a click, after onCreated has finished.
			myMaxFPSCheckbox.addListener( delegate ( NIButtonBaseMesh btn )
			{
				if ( myMaxFPSCheckbox.isChecked() )
				{
					QualitySettings.vSyncCount = 0;
					Application.targetFrameRate = -1;

					my30FPSCheckbox.setChecked( false );
					my60FPSCheckbox.setChecked( false );
				}
				else
				{
					// Unchecking the active option is reverted, so the group behaves like radio
					// buttons. Clicking the checked box leaves it checked, and clicking another
					// box moves the selection there.
					myMaxFPSCheckbox.setChecked( true );
				}
			} );

			my30FPSCheckbox = getChildByName<NICheckboxMesh>( "FPSCheckbox1" );
			my30FPSCheckbox.setChecked( QualitySettings.vSyncCount == 0 && Application.targetFrameRate == 30 );
			my30FPSCheckbox.addListener( delegate ( NIButtonBaseMesh btn )
			{
				if ( my30FPSCheckbox.isChecked() )
				{
					QualitySettings.vSyncCount = 0;
					Application.targetFrameRate = 30;

					myMaxFPSCheckbox.setChecked( false );
					my60FPSCheckbox.setChecked( false );
				}
				else
				{
					my30FPSCheckbox.setChecked( true );
				}
			} );


			my60FPSCheckbox = getChildByName<NICheckboxMesh>( "FPSCheckbox2" );
			my60FPSCheckbox.setChecked( QualitySettings.vSyncCount == 0 && Application.targetFrameRate == 60 );
			my60FPSCheckbox.addListener( delegate ( NIButtonBaseMesh btn )
			{
				if ( my60FPSCheckbox.isChecked() )
				{
					QualitySettings.vSyncCount = 0;
					Application.targetFrameRate = 60;

					myMaxFPSCheckbox.setChecked( false );
					my30FPSCheckbox.setChecked( false );
				}
				else
				{
					my60FPSCheckbox.setChecked( true );
				}
			} );

			myShowComicsAndDialogsCheckbox = getChildByName<NICheckboxMesh>( "ShowComicsAndDialogsCheckbox" );
			if ( myShowComicsAndDialogsCheckbox != null )
			{
				myShowComicsAndDialogsCheckbox.setChecked( DebugConfig.getBool( "ShowComicsAndDialogs", true ) );
				myShowComicsAndDialogsCheckbox.addListener( delegate ( NIButtonBaseMesh btn )
				{
					DebugConfig.setBool( "ShowComicsAndDialogs", myShowComicsAndDialogsCheckbox.isChecked() );
				} );
			}
		}

		///////////////////////////////////////////////////////////////////

		bool isSpotsVisible()
		{
			// Stays true when no EELevelObject is loaded or it has no spots. Otherwise the first
			// spot's MeshRenderer stands in for all of them, since the spots toggle sets every
			// spot alike.
			bool isVisible = true;

			EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
			if ( levelObject != null )
			{
				AutoArray<Entity> spots = levelObject.getSpots();
				if ( spots.size() > 0 )
				{
					Entity spot = spots[ 0 ];
					SpotComponent spotComponent = spot.getComponent<SpotComponent>( SpotComponent.index );
					Renderer r = spotComponent.mySpot.GetComponent<MeshRenderer>();
					isVisible = r.enabled;
				}
			}

			return isVisible;
		}
	};
}
