/*
 * Spawns NumberOfNPC text objects at the world origin when the component starts. Each one shows a
 * yellow "@" at font size 96 and is built with either TextMeshPro or the legacy TextMesh,
 * depending on SpawnType. Every object gets the same position, so all of them overlap.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        /// <summary>
        /// Only 0 selects TextMeshPro; every other value, not just 1, takes the TextMesh branch.
        /// </summary>
        public int SpawnType;		// 0 = TextMeshPro | 1 = TextMesh
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro tmpro = go.AddComponent<TextMeshPro>();
                    tmpro.alignment = TextAlignmentOptions.Center;
                    tmpro.fontSize = 96;
                    tmpro.text = "@";
                    tmpro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject gameObject = new GameObject();
                    gameObject.transform.position = new Vector3(0, 0, 0);
                    TextMesh textmesh = gameObject.AddComponent<TextMesh>();
                    // TheFont must be assigned before this branch runs, because its material
                    // becomes the renderer's shared material and it is then set as the mesh font.
                    textmesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textmesh.font = TheFont;
                    textmesh.anchor = TextAnchor.MiddleCenter;
                    textmesh.fontSize = 96;
                    textmesh.color = new Color32(255, 255, 0, 255);
                    textmesh.text = "@";
                }
            }
        }
    }
}
