/*
 * Logs an error only when the object's name matches the given name, which narrows output to one
 * named object; the BaseObject overload forwards its gameObject.
 */
using ni.game.based;
using UnityEngine;

namespace ni.utils.debug
{
    public static class DebugHelper
    {
        public static void logErrorForObject(BaseObject baseObject, string name, string message)
        {
            logErrorForObject(baseObject.gameObject, name, message);
        }

        public static void logErrorForObject(GameObject gameObject, string name, string message)
        {
            if (gameObject.name == name)
            {
                Debug.LogError(message);
            }
        }
    }
}
