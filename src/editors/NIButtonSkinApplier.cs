// ReSharper disable once CheckNamespace
namespace ni.editors {
    [System.Serializable]
    public class NIButtonSkinApplier {
        //
        // Private.
        //

        private ni.game.based.ui.NIButton myButton;

        //
        // API
        //

        public NIButtonSkinApplier(ni.game.based.ui.NIButton button) { myButton = button; }

        /// <summary>
        /// Appends the skin's value to the button textures folder, so a skin of "blue" loads
        /// sprites from "Textures/ui/buttons/blue".
        /// </summary>
        public void apply() { myButton.setSprites("Textures/ui/buttons/" + myButton.Skin.value); }
    }
}
