// Stands in for UnityEngine.Renderer and Material (no drawing: they only hold what the scripts set).
namespace UnityEngine
{
	public partial class Material : Object
	{
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000;
	}

	public partial class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}
}
