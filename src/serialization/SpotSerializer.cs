/*
 * Saves, loads and builds editor "spot" entities. createEntity assembles an entity around a Spot
 * object and registers it with the entity engine. serialize writes the spot's type, name, labels,
 * position and dots into a JsonSerializer, and unSerialize reads the same keys back onto the
 * entity's components. The editor methods attach click, drag-drop and hover handlers to that Spot,
 * show a selection ring and toggle its collider. Most methods read components from myEntity, so
 * they expect an entity that carries SpotComponent, NameComponent, LabelComponent and
 * TransformDataComponent.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ni.utils;
using ni.utils.str;
using ni.utils.math;
using ni.utils.debug;
using ni.game.based;
using ni.ee;
using ni.ee.components;
using ni.@async;
using ni.ui.dragdrop;

namespace ni.serialization
{
    public class SpotSerializer : CommonSerializer
    {
        /// <summary>
        /// Spot type given at construction. createEntity applies it with setType, create copies it
        /// and getInfo reports it, while unSerialize writes the loaded "t" value to the spot and
        /// leaves this field unchanged.
        /// </summary>
        private int myType;

        public SpotSerializer(int type)
        {
            myType = type;
        }

        public override void unSerialize(JsonSerializer serializer){
            base.unSerialize(serializer);
            SpotComponent spotComponent = myEntity.getComponent<SpotComponent> ( SpotComponent.index );
            // A missing "t" key falls back to type 0.
            spotComponent.mySpot.myType = serializer.getInt("t", 0);
            TransformDataComponent transformDataComponent = myEntity.getComponent<TransformDataComponent> ( TransformDataComponent.index );
            NameComponent nameComponent = myEntity.getComponent<NameComponent> ( NameComponent.index );
            nameComponent.setName ( myEntity , serializer.getStr ( "nameComponentData" ));
            LabelComponent labelComponent = myEntity.getComponent<LabelComponent>(LabelComponent.index);
            // Splits the stored label string on ';', which reverses serialize: "red;big" becomes
            // the labels "red" and "big", added in that order.
            Str[] labels = serializer.getStr("labelComponentData").split(";"[0]);
            for(int i=0; i<labels.Length; i++){
                labelComponent.addLabel(myEntity, labels[i]);
            }
            // Missing coordinates default to 0.
            transformDataComponent.x = serializer.getFloat("x", 0);
            transformDataComponent.y = serializer.getFloat("y", 0);
            unSerializeDots(serializer);
        }

        public override void serialize(JsonSerializer serializer){
            base.serialize( serializer );
            SpotComponent spotComponent = myEntity.getComponent<SpotComponent> ( SpotComponent.index );
            TransformDataComponent transformDataComponent = myEntity.getComponent<TransformDataComponent> ( TransformDataComponent.index );
 			// "type" marks the record as a spot, and "t" holds the numeric spot type.
 			serializer.add( "type", "spot" );
			serializer.add( "t", spotComponent.mySpot.myType );

            NameComponent nameComponent = myEntity.getComponent<NameComponent> ( NameComponent.index );
            // The name key is written only for a non-empty name, so a nameless spot has no
            // "nameComponentData".
            if ( !Str.isNullOrEmpty(nameComponent.Name)) serializer.add ( "nameComponentData", nameComponent.Name.String );

            LabelComponent labelComponent = myEntity.getComponent<LabelComponent>(LabelComponent.index);

            // Joins the labels with ';' and no trailing separator, so ["red", "big"] gives
            // "red;big". A label that itself contains ';' comes back as two labels after
            // unSerialize.
            String labelComponentData = String.Empty;
            List<Str> lbls = labelComponent.myLabels;
            for (int i=0,n=lbls.Count; i<n; i++)
            {
                if(i==n-1) labelComponentData += lbls[i].String;
                else labelComponentData += lbls[i].String + ";";
            }
            if ( StringUtils.isValidString( labelComponentData ) ) serializer.add ( "labelComponentData", labelComponentData );

			// Coordinates pass through NIMathUtils.roundXdigits with 2 before they are stored.
			serializer.add("x", NIMathUtils.roundXdigits(transformDataComponent.x, 2));
			serializer.add("y", NIMathUtils.roundXdigits(transformDataComponent.y, 2));
			serializeDots(serializer);
        }

		/// <summary>
		/// Returns a new serializer with the same spot type, so each copy builds spots of that
		/// type.
		/// </summary>
		override public CommonSerializer create() {
			return new SpotSerializer (myType);
		}

		override public Entity createEntity() {
			Entity entity = base.createEntity ();

			TransformComponent transformComponent = entity.getComponent<TransformComponent> ( TransformComponent.index );
			// The Spot is made at size 0.24 with the editor-mode flag, then given this
			// serializer's type.
			SpotComponent spotComponent = entity.addComponentAndReturn< SpotComponent > ( Core.entityEngine.createComponent< SpotComponent >() );
			spotComponent.mySpot = BaseObject.createObject< Spot >(null, true);
			spotComponent.mySpot.setup( 0.24f, Core.EDITOR_MODE );
			spotComponent.mySpot.setType( myType );

			DotsComponent dotsComponent = myEntity.addComponentAndReturn< DotsComponent >( Core.entityEngine.createComponent< DotsComponent >() );
			dotsComponent.myDots.clear();

			addGlobalDots();

			NameComponent nameComponent = myEntity.getComponent<NameComponent> ( NameComponent.index );
			nameComponent.GameObjectType = Str.create ( "spot" );

			// Outside editor mode the spot mesh is hidden. In debug mode it is instead tinted
			// white at 0.15 alpha and shown unless the "ShowSpotsInPlayMode" debug setting is
			// false.
			if ( !Core.EDITOR_MODE ) {
				UnityEngine.Renderer renderer = spotComponent.mySpot.GetComponent< UnityEngine.MeshRenderer > ();
				if ( SystemConstants.DebugMode ) {
					UnityEngine.Color color = UnityEngine.Color.white;
					color.a = 0.15f;
					renderer.material.color = color;
					renderer.enabled = DebugConfig.getBool ( "ShowSpotsInPlayMode" , true );
				}else{
					renderer.enabled = false;
				}
			}

			// The Spot sits at z 0.001, and its transform becomes the entity's TransformComponent
			// transform, so moving the entity moves the Spot.
			spotComponent.mySpot.transform.position = new UnityEngine.Vector3(0f, 0f, 0.001f);
			transformComponent.myTransform = spotComponent.mySpot.transform;

			Core.entityEngine.addEntity ( entity );

			// Hovering the Spot fires entity hover-enter and hover-leave events through the event
			// router. editMode adds its own hover delegates next to these.
			spotComponent.mySpot.addOnHoverEnterDelegate( delegate{ Core.eventRouter.fireEvent<EntityHoverEnterEvent>( new EntityHoverEnterEvent(myEntity) ); } );
			spotComponent.mySpot.addOnHoverLeaveDelegate( delegate{ Core.eventRouter.fireEvent<EntityHoverLeaveEvent>( new EntityHoverLeaveEvent(myEntity) ); } );

			return entity;
		}

		override public void setClickDelegate(VoidDelegate clickDelegate) {
            SpotComponent spotComponent = myEntity.getComponent< SpotComponent >( SpotComponent.index );
			spotComponent.mySpot.myClickDelegate = clickDelegate;
		}

		override public void editMode(VoidDelegate clickDelegate, VoidDelegate startDD, DragDropHelper.DragDelegate dragDD, VoidDelegate stopDD, VoidDelegate hoverEnterDelegate, VoidDelegate hoverLeaveDelegate) {
            SpotComponent spotComponent = myEntity.getComponent< SpotComponent >( SpotComponent.index );
			spotComponent.mySpot.myClickDelegate = clickDelegate;
			// The drag-drop listeners are set before enableDD(true) turns dragging on.
			spotComponent.mySpot.setDDListeners ( startDD, dragDD, stopDD );
            spotComponent.mySpot.addOnHoverEnterDelegate( hoverEnterDelegate );
            spotComponent.mySpot.addOnHoverLeaveDelegate( hoverLeaveDelegate );
            spotComponent.mySpot.enableDD( true );
		}

		override public void _editor_setSelected( bool isSelected, IDotEditor dotEditor ) {
			SpotComponent spotComponent = myEntity.getComponent< SpotComponent >( SpotComponent.index );
			// Selecting adds a child Spot named "selector" at size 0.26, just larger than the 0.24
			// spot, with type 3 and local z 0.001. Deselecting finds that child by name and
			// destroys it, so a deselect expects an earlier matching select.
			if (isSelected) {
                Spot selector = BaseObject.createObject <Spot>(null, true);
				selector.gameObject.name = "selector";
				selector.setup( 0.26f, false );
				selector.setType(3);
                spotComponent.mySpot.addChild ( selector );
                selector.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0.001f);
			}else{
                Spot spt = spotComponent.mySpot.getChildByName<Spot> ( "selector" );
                spt.destroy();
			}
			_editor_setSelected_dots ( isSelected, dotEditor );
		}

        public override void _editor_addSpotForDotAsChild(Spot spot)
        {
            SpotComponent spotComponent = myEntity.getComponent<SpotComponent>(SpotComponent.index);
            spotComponent.mySpot.addChild(spot);
        }

		/// <summary>
		/// Builds lines ending in "\r\n": the object type, "layer: ", "type: " from myType, and
		/// "name: " only when a name is set.
		/// </summary>
		override public string getInfo() {
			LayerComponent layerComponent = myEntity.getComponent< LayerComponent > ( LayerComponent.index );
			String info = getObjectType().String+"\r\n";
			info += "layer: "+layerComponent.myLayer+"\r\n";
			info += "type: "+myType+"\r\n";
			NameComponent nameComponent = myEntity.getComponent< NameComponent > ( NameComponent.index );
			if ( !Str.isNullOrEmpty(nameComponent.Name) ) info += "name: " + nameComponent.Name + "\r\n";
			return info;
		}

		public override void _editor_enableCollider(bool isEnabled)
		{
			SpotComponent spotComponent = myEntity.getComponent< SpotComponent >( SpotComponent.index );
			// An existing hover collider is only enabled or disabled. Without one, a collider is
			// added only when enabling, so disabling does nothing.
			if(spotComponent.mySpot.getHoverCollider() != null) {
				spotComponent.mySpot.getHoverCollider().enabled = isEnabled;
			} else {
				if(isEnabled) spotComponent.mySpot.addCollider();
			}

		}
    }
}
