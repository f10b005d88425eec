using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.game.briefings
{
	/// <summary>
	/// Popup showing the current frame of currentComics: the "ComicsBackground" sprite, the
	/// "ComicsText" text and the "PageText" page number. "NextButton" and "PrevButton" turn the page
	/// ("PrevButton" only from the second frame on) and "SkipButton" completes the comics.
	/// </summary>
	public class ComicsWindow : UIWindowBaseObject
	{
		public Comics currentComics;

		private SpriteObject myBackground;
		private TextObject myText;
		private TextObject myPageText;
		private NIButtonMesh myPrevButton;

		public ComicsWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			myBackground = getChildByName<SpriteObject>("ComicsBackground");
			myText = getChildByName<TextObject>("ComicsText");
			myPageText = getChildByName<TextObject>("PageText");

			NIButtonMesh nextButton = getChildByName<NIButtonMesh>("NextButton");
			if (nextButton != null)
			{
				nextButton.addListener((btn) =>
				{
					currentComics.startNextFrame();
				});
			}

			myPrevButton = getChildByName<NIButtonMesh>("PrevButton");
			if (myPrevButton != null)
			{
				myPrevButton.addListener((btn) =>
				{
					currentComics.startPreviousFrame();
				});
			}

			NIButtonMesh skipButton = getChildByName<NIButtonMesh>("SkipButton");
			if (skipButton != null)
			{
				skipButton.addListener((btn) =>
				{
					currentComics.complete();
				});
			}
		}

		/// <summary>
		/// Shows the current frame; a frame without a background keeps the previous one.
		/// </summary>
		public void initialize()
		{
			Str background = currentComics.getCurrentFrameBackgroundRes();
			if (myBackground != null && !Str.isNullOrEmpty(background))
			{
				myBackground.setSprite(background);
			}

			if (myText != null)
			{
				myText.setText(currentComics.getCurrentFrameText());
			}

			if (myPageText != null)
			{
				myPageText.setTextAsIs((currentComics.getCurrentFrameIndex() + 1) + "/" + currentComics.getFramesCount());
			}

			if (myPrevButton != null)
			{
				myPrevButton.setActive(currentComics.getCurrentFrameIndex() > 0);
			}
		}
	}
}
