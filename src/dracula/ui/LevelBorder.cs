/*
 * A window that scales its Border child horizontally to match the camera width.
 */
using ni;
using ni.@async;
using ni.ee;
using ni.ee.components;
using ni.game.based.ui;
using ni.tween;
using ni.tween.ease;
using ni.ui;
using ni.ui.es;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
using UnityEngine.UI;
using ni.game.based;
using ni.objectdata;
using ni.utils;
using ni.game.based.text;
using ni.leveleditor;

namespace dracula.ui
{
    public class LevelBorder : ni.leveleditor.UIWindowBase
    {
        MeshAnimatorObject myBorder;

        protected override void onCreated()
        {
            myBorder = getChildByName<MeshAnimatorObject>("Border");
        }
        
        /// <summary>
        /// Needs onCreated to have run first. Example: getMaxX21x9() of 12 gives an x scale of 12 /
        /// 9.6 = 1.25, and the other axes keep their scale.
        /// </summary>
        public void fitToWidth()
        {
            myBorder.transform.localScale = myBorder.transform.localScale.SetX(ni.camera.CameraUtils.getMaxX21x9() / 9.6f);
        }
    }
}
