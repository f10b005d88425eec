/*
 * A two-frame sprite that swaps between a normal and a hover image. setSprites loads "<path>_0" as
 * the normal frame and "<path>_1" as the hover frame, ensures a SpriteRenderer and a BoxCollider
 * sized to the normal frame, and registers that collider for hover; the hover handlers then switch
 * frames. Only the base path is serialized, and loading calls setSprites before the base restores
 * its state. The Skin drop-down and applySkin build that path from a skin name, and getSkinNames
 * lists the candidate image files on disk.
 */
using ni.resources;
using ni.input;
using TMPro;
using UnityEngine;
using ni.utils;
using ni.utils.vector3d;
using ni.game.ui.commands;
using ni.fonts;
using ni.io.file;
using ni.algo.data;
using ni.utils.str;
using ni.serialization;


namespace ni.game.based.ui
{
    [ExecuteInEditMode]
    public class HoverableSpriteObject : SpriteObject
    {
        public delegate void onButtonPressed(NIButton self);
        private bool myIsHovered = false;

        [SerializeField]
        private Sprite[] mySprites = new Sprite[2];
        private string mySpritesPath = string.Empty;
        public DropDownList Skin = new DropDownList("HoverableSpriteObjectSkinEnum");

        public HoverableSpriteObject():base()
        { 
        }
        
        protected override void onCreated()
        {
            // base.onCreated is not called, so hover setup comes from setSprites rather than
            // SpriteObject's hoverable flag.
            registerForUpdates();
        }

        public override void serialize( JsonSerializer serializer )
        {
            base.serialize(serializer);
            serializer.add("spritesPath", mySpritesPath);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            mySpritesPath = serializer.getString("spritesPath", string.Empty);
            // Frames load before the base restores its state; the base then reads "file", which
            // holds this path plus "_0". Example: spritesPath "Textures/ui/ok" is saved with file
            // "Textures/ui/ok_0".
            setSprites(mySpritesPath);

            base._unSerializeImpl(serializer, false);

            if (callOnCreate)
            {
                onCreated();
            }
        }

        public bool isHovered()
        {
            return myIsHovered;
        }

        public void setSprites(string pathTo2StateImage)
        {
            mySpritesPath = pathTo2StateImage;
            // Example: "Textures/ui/ok" sets myPath to "Textures/ui/ok_0" and then loads
            // "Textures/ui/ok_0" and "Textures/ui/ok_1".
            myPath = Str.create(pathTo2StateImage + "_0");
            
            for (int i = 0; i < mySprites.Length; i++)
            {
                var res = Core.resourceManager.getResource<Sprite>(Str.create(pathTo2StateImage + "_" + i));

                // A missing frame is logged and stored as null. A null frame is not shown: it leaves
                // the sprite and the collider size below unset, and hovering skips it.
                mySprites[i] = res.resObject;

                if (res.resObject == null)
                    log.e("red", "HoverableSpriteObject", "Sprite '" + pathTo2StateImage + "_" + i + "' not found in hoverableSpriteObject '" + name + "'");
            }

            gameObject.GetOrCreate<SpriteRenderer>();

            // setCollider reapplies the stored enabled flag to this box.
            setCollider(gameObject.GetOrCreate<BoxCollider>());
            
            // Reloading resets the state to not hovered, matching the normal frame shown below.
            myIsHovered = false;
            if (mySprites[0] != null)
            {
                setSprite(mySprites[0]);

                setColliderSize(mySprites[0].bounds.size.x, mySprites[0].bounds.size.y);
            }
            registerHoverCollider(getCollider());
        }

        public static string[] getSkinNames()
        {
            log.i("green", "debug", "getSkinNames");

            // Reads the real file system under the common textures path; Directory.GetFiles throws
            // DirectoryNotFoundException if that folder does not exist.
            var result = System.IO.Directory.GetFiles(STDPath.AssetsResourcesCommonTexturesPath + "/ui/hoverable_sprites/", "*.png");

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = System.IO.Path.GetFileNameWithoutExtension(result[i]);
            }

            return result;
        }

        protected override void onHoverEnter()
        {
            myIsHovered = true;
            if (mySprites[1] != null)
                setSprite(mySprites[1]);
        }

        protected override void onHoverLeave()
        {
            myIsHovered = false;
            if (mySprites[0] != null)
                setSprite(mySprites[0]);
        }

        [Button]
        public void applySkin()
        {
            // Example: a skin value "blue" loads "Textures/ui/hoverable_sprites/blue_0" and
            // "Textures/ui/hoverable_sprites/blue_1".
            setSprites("Textures/ui/hoverable_sprites/"+Skin.value);
        }
    }
}
