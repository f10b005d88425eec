/*
 * Keeps a facing angle and picks one of four odd-numbered directions from it. convertOrientation
 * stores the pick in mySetOrientation, and setup copies it into myOrientation.
 */
namespace ni.ee.components
{

public class OrientationComponent : EntityComponent
{
    public static int index = ComponentType.getFor(typeof(OrientationComponent)).getIndex();

    public float myRealOrientation = -1f;
    public int myOrientation = -1;
    public int mySetOrientation = 1;

    public override void _sys_reset()
    {
        myRealOrientation = -1f;
        myOrientation = -1;
        mySetOrientation = 1;
    }

    ////////////////////////////////////////
    //public methods
    ////////////////////////////////////////
    public void setup()
    {
        myOrientation = mySetOrientation;
    }

    public void convertOrientation()
    {
        mySetOrientation = _convertOrientation();
    }

    private int _convertOrientation()
    {
        // Angles in (0, 1.5) give 1, angles above 1.5 give 3 and angles in (-1.5, 0) give 7;
        // anything else, including exactly 0 or 1.5, gives 5.
        if (myRealOrientation > 0 && myRealOrientation < 1.5) { return 1; }
        if (myRealOrientation > 0 && myRealOrientation > 1.5) { return 3; }
        if (myRealOrientation < 0 && myRealOrientation > -1.5) { return 7; }
        return 5;
    }
}

}
