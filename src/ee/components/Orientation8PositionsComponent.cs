/*
 * Stores a facing angle taken from a direction and maps it onto one of eight sectors numbered 0 to
 * 7. setOrientation sets the angle and convertOrientation sorts it into a sector.
 */
using ni.ai.steering;
using ni.utils.math;
using UnityEngine;

namespace ni.ee.components
{

public class Orientation8PositionsComponent : EntityComponent
{
    /// <summary>
    /// Shifts the angle by pi plus half a sector (pi/8), so sector borders fall on whole numbers
    /// after scaling by 4/pi.
    /// </summary>
    private static float ANGLE_CORRECTOR = Mathf.PI + Mathf.PI / 8;
    private static float ANGLE_MULTIPLIER = 4 / Mathf.PI;

    public float myRealOrientation = -1f;
    public int myOrientation = -1;

    public static int index = ComponentType.getFor(typeof(Orientation8PositionsComponent)).getIndex();

    public override void _sys_reset()
    {
        myRealOrientation = -1;
        myOrientation = -1;
    }

    ////////////////////////////////////////
    //public methods
    ////////////////////////////////////////
    public void setOrientation(Vector3 direction)
    {
        myRealOrientation = SteeringVelocityUtils.vectorToOrientation(direction);
    }

    public void setOrientation(Vector3 point, Vector3 curPos)
    {
        Vector3 orientation = point - curPos;
        myRealOrientation = SteeringVelocityUtils.vectorToOrientation(orientation);
    }

    public int convertOrientation()
    {
        float angle = myRealOrientation + ANGLE_CORRECTOR;
        
        // Each sector spans pi/4. Example: angle 0 gives (pi + pi/8)*4/pi = 4.5, which truncates
        // to 4 and returns 0; angle pi/2 gives 6.5, case 6, which returns 2. Results of 0, 8 or
        // anything else return 4.
        switch ((int)(angle * ANGLE_MULTIPLIER))
        {
            case 1:
                return 5;
            case 2:
                return 6;
            case 3:
                return 7;
            case 4:
                return 0;
            case 5:
                return 1;
            case 6:
                return 2;
            case 7:
                return 3;
            default:
                return 4;
        }
    }
}

}
