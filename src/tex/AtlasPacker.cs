/*
 * Packs PNG textures into one atlas and writes it to disk. Paths are gathered with addFile, or
 * with addPath followed by processFolders, which searches each folder recursively for *.png.
 * createAtlas then loads each texture through the resource manager and packs them with Unity's
 * Texture2D.PackTextures. It writes the atlas image as PNG, each texture's rectangle as JSON text,
 * and an enum of the texture names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ni.io.file;
using ni.serialization;
using ni.utils;
using ni.utils.generators;
using Str = ni.utils.str.Str;
using Debug = UnityEngine.Debug;
using Texture2D = UnityEngine.Texture2D;
using Rect = UnityEngine.Rect;
using Vector2 = UnityEngine.Vector2;
using ImageConversion = UnityEngine.ImageConversion;
using Object = UnityEngine.Object;

namespace ni.tex
{
    public class AtlasPacker
    {
        /// <summary>
        /// Folders to scan. processFolders passes myFiles to FileUtils.getFiles for each of them.
        /// </summary>
        private List<String> myFolders;
        private List<String> myFiles;

        public AtlasPacker()
        {
            myFolders = new List<string>();
            myFiles = new List<string>();
        }

        public void addPath(String folder)
        {
            myFolders.Add(folder);
        }

        public void addFile(String file)
        {
            myFiles.Add(file);
        }

        public void processFolders()
        {
            for (int i = 0, n = myFolders.Count; i < n; i++)
            {
                FileUtils.getFiles(myFiles, myFolders[i], "*.png", SearchOption.AllDirectories);
            }
        }

        public void createAtlas(String destinationPath, String atlasName)
        {
            String[] names = new string[myFiles.Count];
            Texture2D[] textures = new Texture2D[myFiles.Count];

            for (int i = 0; i < myFiles.Count; i++)
            {
                string path = myFiles[i];
                string folder = Path.GetDirectoryName(path);
                // Each path must lie under "Assets/Resources/Common/", and that prefix is cut off
                // to get the resource folder. For example,
                // "Assets/Resources/Common/ui/icons/star.png" gives folder "ui/icons", name "star"
                // and resource key "ui/icons/star".
                folder = folder.Substring("Assets/Resources/Common/".Length);

                string fileName = Path.GetFileNameWithoutExtension(path);

                names[i] = fileName;
                textures[i] = Core.resourceManager.getResource<Texture2D>(Str.create(folder + "/" + fileName)).resObject;
            }

            JsonSerializer jsonSerializer = new JsonSerializer();
            JsonSerializer.Array array = jsonSerializer.addArray("uv");


            Texture2D atlas = new Texture2D(1024, 1024);
            // Packs with no padding and at most 1024 pixels per side. The returned rectangles are
            // in UV units and follow the order of textures, so uvs[i] belongs to names[i].
            Rect[] uvs = atlas.PackTextures(textures, 0, 1024);

            atlas.name = atlasName;
            atlas.Apply();
            for (int i = 0; i < uvs.Length; i++)
            {
                Rect rect = uvs[i];

                // Each "uv" item stores the name as n and the rectangle as x, y, w and h.
                JsonSerializer json = array.addItem();
                json.add("n", names[i]);
                json.add("x", rect.x);
                json.add("y", rect.y);
                json.add("w", rect.size.x);
                json.add("h", rect.size.y);

                Debug.LogError("" +
                               names[i] + " : " +
                               "x = " + rect.x + " " +
                               "y = " + rect.y + " " +
                               "w = " + rect.size.x + " " +
                               "h = " + rect.size.y);
            }

            // The JSON and PNG files share the atlas name and are written into destinationPath.
            TextFile textFile = new TextFile(destinationPath + "/" + atlas.name + ".txt");
            textFile.write(jsonSerializer.serializeWithoutIndent());

            // The texture names become the entries of the generated enum.
            EnumGenerator.generateEnum("AtlasEnum", "SandboxAtlasEnum", names);

            var fileStream = new FileStream(destinationPath + "/" + atlas.name + ".png", FileMode.Create);
            var binaryWriter = new BinaryWriter(fileStream);
            binaryWriter.Write(ImageConversion.EncodeToPNG(atlas));
            binaryWriter.Close();
            fileStream.Close();
        }
    }
}
