// Stands in for outside code, not Unity's: the third-party camera image effects that src adds with
// AddComponent. They keep the fields src sets and draw nothing.
using UnityEngine;

public class VellaLioOtherTintShader2 : MonoBehaviour
{
	public Color _Tint = Color.white;
	public float _Intensity;

	public void updateShader()
	{
	}
}

public class VellaLioOtherTintShader : MonoBehaviour
{
}

public class VellaLioOtherSepiaShader : MonoBehaviour
{
}

public class VellaLioBlurGaussianBlur : MonoBehaviour
{
	public float _Brightness = 1f;
	public float _HorizontalStep;
	public float _VerticalStep;
	public float _Resolution;
	public float _Radius;

	public void updateShader()
	{
	}
}
