using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace MyOwnGraphicEngine
{
    /// <summary>a 3D model with its materials and textures, loaded from a .x file</summary>
    public class Model
    {
        private Mesh mesh;
        private Material[] materials;
        private Texture[] textures;

        /// <summary>loads the mesh, its materials and the textures they name</summary>
        public Model(Device device, string filename)
        {
            ExtendedMaterial[] extendedMaterials;
            this.mesh = Mesh.FromFile(filename, MeshFlags.Managed, device, out extendedMaterials);
            this.materials = new Material[extendedMaterials.Length];
            this.textures = new Texture[extendedMaterials.Length];
            for (int i = 0; i < extendedMaterials.Length; i++)
            {
                this.materials[i] = extendedMaterials[i].Material3D;
                if (!string.IsNullOrEmpty(extendedMaterials[i].TextureFilename))
                {
                    this.textures[i] = TextureLoader.FromFile(device, extendedMaterials[i].TextureFilename);
                }
            }
        }

        /// <summary>renders the model at the given scaling, one subset for each material</summary>
        public void Render(Device device, float scaling)
        {
            device.Transform.World = Matrix.Scaling(scaling, scaling, scaling);
            for (int i = 0; i < this.materials.Length; i++)
            {
                device.Material = this.materials[i];
                device.SetTexture(0, this.textures[i]);
                this.mesh.DrawSubset(i);
            }
        }
    }
}
