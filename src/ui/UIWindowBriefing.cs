/*
 * Briefing window that pins its button background to the right edge of the 16:9 area. On creation
 * it adds a blurred camera image whose brightness and blur radius are driven by tweens. The tweens
 * and the camera texture are destroyed with the window, and the button is pinned again on each
 * screen size change.
 */
using ni;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.screen;
using ni.tween;
using ni.tween.ease;
using UnityEngine;

namespace ni.ui
{
    public class UIWindowBriefing : UIWindowBaseObject
    {
        public UIWindowBriefing()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

            setNextButtonPosition();

            // blur + bright
            OffscreenCameraTexture cameraTex = createObject<OffscreenCameraTexture>(null, true);
            cameraTex.name = "BriefingCameraTexture";
            // The texture size is set before _onCreated is called directly, so creation runs with
            // these values.
            cameraTex.myTextureSizeX = 4;
            cameraTex.myTextureSizeY = 4;
            cameraTex._onCreated();
            // A mask of -1 sets every bit, so the camera renders all layers.
            cameraTex.getCamera().cullingMask = -1;
            addChild(cameraTex);

            VellaLioBlurGaussianBlur blurComponent = cameraTex.gameObject.AddComponent<VellaLioBlurGaussianBlur>();
            blurComponent._Brightness = 1f;
            blurComponent._HorizontalStep = 0.5f;
            blurComponent._VerticalStep = 0.5f;
            blurComponent._Resolution = 2000f;
            blurComponent.updateShader();

            cameraTex.transform.SetLocalZ(11.0f);

            ITween[] tweenChain = new ITween[2] {
                new Tween(0.5f ,1f, 1.05f,   EaseExponential.easeOut, value => { blurComponent._Brightness = (float) value; blurComponent.updateShader(); }),
                new Tween(0.1f, 1.05f, 0.8f, EaseExponential.easeOut, value => { blurComponent._Brightness = (float) value; blurComponent.updateShader(); })
            };

            // TweenChain runs the two brightness tweens in turn, while the radius tween runs
            // alongside them. Each callback writes its value and then calls updateShader.
            ITween tweenBrightness = TweenEngine.addTween(new TweenChain(tweenChain));
            ITween tweenBlur = TweenEngine.addTween(new Tween(0.5f, 0, 30, null, value => { blurComponent._Radius = (float)value; blurComponent.updateShader(); }));

            addDestroyHandler(() =>
            {
                tweenBlur.destroy();
                cameraTex.destroy();
                tweenBrightness.destroy();
            });
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            setNextButtonPosition();
        }

        private void setNextButtonPosition()
        {
            SpriteObject spriteObject = getChildByName<SpriteObject>("ButtonBackground");
            if (spriteObject != null)
            {
                // Puts the centre half the width to the left of the right edge, so the right edges
                // meet: an edge at 8 and a width of 2 give x 7.
                spriteObject.gameObject.transform.SetLocalX(CameraUtils.getMaxX16x9() - spriteObject.getSize().x / 2f);
            }
        }
    }
}
