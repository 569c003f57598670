// Stand-in for Managed DirectX 9 meshes (Microsoft.DirectX.Direct3D), which need Windows and the
// DirectX runtime. FromFile reads the materials of a text .x file; the geometry is not drawn.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.DirectX.Direct3D
{
    [System.Flags] public enum MeshFlags { Managed = 0x220 }

    /// <summary>lighting colours of a surface</summary>
    public struct Material
    {
        public Color Diffuse { get; set; }
    }

    /// <summary>a material with the texture file that it names</summary>
    public struct ExtendedMaterial
    {
        public Material Material3D { get; set; }
        public string TextureFilename { get; set; }
    }

    /// <summary>a mesh loaded from a .x file</summary>
    public class Mesh
    {
        private static readonly Regex MaterialBlock = new Regex(
            @"(?<!template\s+)\bMaterial\b[^{}]*\{(?<body>[^{}]*(\{[^{}]*\}[^{}]*)*)\}");
        private static readonly Regex Number = new Regex(@"-?\d+(\.\d+)?([eE][-+]?\d+)?");
        private static readonly Regex TextureName = new Regex(@"\bTextureFilename\b[^{}]*\{\s*""(?<name>[^""]*)""");

        /// <summary>reads a text .x file: one material for each Material in it, with its face colour and texture file</summary>
        public static Mesh FromFile(string filename, MeshFlags options, Device device, out ExtendedMaterial[] materials)
        {
            List<ExtendedMaterial> found = new List<ExtendedMaterial>();
            foreach (Match block in MaterialBlock.Matches(File.ReadAllText(filename)))
            {
                string body = block.Groups["body"].Value;
                MatchCollection numbers = Number.Matches(body);
                int[] faceColor = new int[4];
                for (int i = 0; i < 4; i++)
                {
                    faceColor[i] = (int)System.Math.Round(255 * float.Parse(numbers[i].Value, CultureInfo.InvariantCulture));
                }
                Material material = new Material();
                material.Diffuse = Color.FromArgb(faceColor[3], faceColor[0], faceColor[1], faceColor[2]);
                Match texture = TextureName.Match(body);
                ExtendedMaterial extended = new ExtendedMaterial();
                extended.Material3D = material;
                extended.TextureFilename = texture.Success ? texture.Groups["name"].Value : null;
                found.Add(extended);
            }
            materials = found.ToArray();
            return new Mesh();
        }

        /// <summary>draws nothing: 3-D drawing is not rebuilt</summary>
        public void DrawSubset(int attributeId)
        {
        }
    }
}
