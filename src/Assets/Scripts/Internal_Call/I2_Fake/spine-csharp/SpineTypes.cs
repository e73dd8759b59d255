/*
 * Defines an interface for creating skin attachments, plus enums naming the attachment kinds and
 * blend modes.
 */
namespace Spine
{
	public interface AttachmentLoader
	{
		RegionAttachment NewRegionAttachment (Skin skin, string name, string path);
		MeshAttachment NewMeshAttachment (Skin skin, string name, string path);
		SkinnedMeshAttachment NewSkinnedMeshAttachment (Skin skin, string name, string path);
		/// <summary>
		/// Unlike the other three factory methods, this one takes no path argument.
		/// </summary>
		BoundingBoxAttachment NewBoundingBoxAttachment (Skin skin, string name);
	}
	public enum AttachmentType
	{
		region, 
		boundingbox, 
		mesh, 
		skinnedmesh
	}
	public enum BlendMode
	{
		normal, 
		additive, 
		multiply, 
		screen
	}
}
