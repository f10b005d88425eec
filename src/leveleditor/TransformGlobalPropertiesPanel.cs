/*
 * Edits per-object-type global scale X, scale Y and angle, kept in the TransformDataComponent
 * registry, and pushes each change onto every entity of that type in the current level. onCreated
 * loads the panel layout and finds the three spin controls, so it must run before initialize,
 * which stores the object type and binds the spin delegates. Each delegate reads the old registry
 * value, rescales or rotates the entities relative to it through applyToEntities, then writes the
 * new value. apply and resetToDefaults call TransformDataComponent.saveRegistry, while resetData
 * takes the global factors back out of the entities and sets the registry to 1, 1 and 0 without
 * saving.
 */
using ni.ee.components;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using System.Collections.Generic;
using ni.locale;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor
{
	public class TransformGlobalPropertiesPanel : EditorPropertiesPanel
	{
		/// <summary>
		/// Called by applyToEntities once for the TransformDataComponent of each matching entity.
		/// </summary>
		public delegate void TransformDataDelegate(TransformDataComponent transformDataComponent);
		
		private static readonly Str strEditorTransformGlobalPropertiesPath = Str.create("Data/Windows/EditorTransformGlobalProperties");
		
		private NISpinControl myScaleXControl;
		private NISpinControl myScaleYControl;
		private NISpinControl myAngleControl;

		/// <summary>
		/// Set by initialize and read when the spin delegates and reset methods run, so they act on
		/// the most recently initialized type; it is null until initialize gets past the folded
		/// check.
		/// </summary>
		private Str myCurrentObjectType;

		public TransformGlobalPropertiesPanel():base()
		{

		}

		protected override void onCreated()
		{
			myComponentPanelName = "TransformPanelGlobals";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorTransformGlobalPropertiesPath);
			addChild(myPanel);

			// The spin lookups come after the loaded panel is added as a child, so they search the
			// layout read from the file.
			base.onCreated();

			myScaleXControl = getChildByName<NISpinControl>("ScaleXSpin");
			myScaleYControl = getChildByName<NISpinControl>("ScaleYSpin");
			myAngleControl = getChildByName<NISpinControl>("AngleSpin");
		}

		public void initialize(Str objectType, TransformDataComponent transformDataComponent)
		{
			// A folded panel returns before storing the type or binding the controls, so the
			// previous type and delegates stay in place.
			if (checkIsFolded())
			{
				return;
			}
			myCurrentObjectType = objectType;
			
			myScaleXControl.setValue(TransformDataComponent.getScaleXFromRegistry(myCurrentObjectType),true);
			myScaleXControl.setOnValueChangeDelegate((float value) =>
			{
				// The entity scale already contains the old global factor, so it is divided out
				// and the new one multiplied in: old global 2, entity 3, new value 4 gives 4 * 3 /
				// 2 = 6, keeping the entity's own factor 1.5.
				float globalScaleX =  TransformDataComponent.getScaleXFromRegistry(myCurrentObjectType);
				applyToEntities(myCurrentObjectType, (TransformDataComponent t) =>
				{
					t.setScaleX(value * t.getScaleX() / globalScaleX);
				});
				// The registry is written only after the entities are rescaled, because the
				// division above needs the old global value.
				TransformDataComponent.setScaleXToRegistry(myCurrentObjectType, value);
			});
			
			myScaleYControl.setValue(TransformDataComponent.getScaleYFromRegistry(myCurrentObjectType),true);
			myScaleYControl.setOnValueChangeDelegate((float value) =>
			{
				// Same relative rescale as for X, on the Y axis.
				float globalScaleY = TransformDataComponent.getScaleYFromRegistry(myCurrentObjectType);
				applyToEntities(myCurrentObjectType, (TransformDataComponent t) =>
				{
					t.setScaleY(value * t.getScaleY() / globalScaleY);
				});
				TransformDataComponent.setScaleYToRegistry(myCurrentObjectType, value);
			});
			
			myAngleControl.setValue(TransformDataComponent.getAngleFromRegistry(objectType),true);
			myAngleControl.setOnValueUpdateDelegate(value =>
			{
				// The value is truncated to int and normalized before use, and that normalized
				// value is what the delegate returns and shows in the control.
				value = TransformDataComponent.normalizeAngle((int) value);
				float angle = TransformDataComponent.getAngleFromRegistry(myCurrentObjectType);
				// Only the change is applied, in radians: registry 30, new 45 gives 15 * Deg2Rad,
				// about 0.2618, added to each entity's angle.
				float deltaAngleInRadians = (value - angle)* Mathf.Deg2Rad;
				applyToEntities(myCurrentObjectType, (TransformDataComponent t) =>
				{
					t.setAngle(t.getAngle() + deltaAngleInRadians);
				});
				TransformDataComponent.setAngleToRegistry(myCurrentObjectType, (int) value);
				myAngleControl.setValue(value,false);
				return value;
			});
		}
		
		/// <summary>
		/// Scans entity lists 0 through 9 of the current level and passes the
		/// TransformDataComponent of each entity whose SerializerComponent reports objectType; does
		/// nothing unless the level object is an EELevelObject. Entities without a
		/// SerializerComponent are skipped, and a null delegate still scans but calls nothing.
		/// </summary>
		public void applyToEntities(Str objectType, TransformDataDelegate transformDataDelegate)
		{
			EELevelObject eeLevelObject = LevelObject.getLevelObject() as EELevelObject;
			if (eeLevelObject != null)
			{
				for (int i = 0; i < 10; i++)
				{
					List<ni.ee.Entity> entities = eeLevelObject.getEntities(i);
					for (int j = 0; j < entities.Count; j++)
					{
						ni.ee.Entity entity = entities[j];
						if (entity.hasComponent(SerializerComponent.index))
						{
							if (objectType == entity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer.getObjectType())
							{
								TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
								if (transformDataDelegate != null)
								{
									transformDataDelegate(transformDataComponent);
								}
							}
						}
					}
				}
			}
		}

		public void apply()
		{
			TransformDataComponent.saveRegistry();
		}
		
		/// <summary>
		/// Entities are reset before the registry, since resetTransformData divides by the registry
		/// values; swapping the order would divide by 1 and 0 and leave the entities unchanged.
		/// </summary>
		public void resetData()
		{
			resetTransformData();
			TransformDataComponent.setScaleXToRegistry(myCurrentObjectType,1);
			TransformDataComponent.setScaleYToRegistry(myCurrentObjectType,1);
			TransformDataComponent.setAngleToRegistry(myCurrentObjectType,0);
		}
		
		public void resetToDefaults()
		{
			resetData();
			TransformDataComponent.saveRegistry();
		}

		/// <summary>
		/// Removes the current global factors from every entity of the type: global scale 2 turns
		/// an entity scale of 6 into 3, and a global angle of 30 degrees subtracts 30 * Deg2Rad
		/// from its angle.
		/// </summary>
		private void resetTransformData()
		{
			float globalScaleX =  TransformDataComponent.getScaleXFromRegistry(myCurrentObjectType);
			applyToEntities(myCurrentObjectType, (TransformDataComponent t) =>
			{
				t.setScaleX(t.getScaleX() / globalScaleX);
			});
			
			float globalScaleY = TransformDataComponent.getScaleYFromRegistry(myCurrentObjectType);
			applyToEntities(myCurrentObjectType, (TransformDataComponent t) =>
			{
				t.setScaleY(t.getScaleY() / globalScaleY);
			});
			
			float globalAngleInRadians = TransformDataComponent.getAngleFromRegistry(myCurrentObjectType) * Mathf.Deg2Rad;
			applyToEntities(myCurrentObjectType, (TransformDataComponent t) =>
			{
				t.setAngle(t.getAngle() - globalAngleInRadians);
			});
		}
	}
}
