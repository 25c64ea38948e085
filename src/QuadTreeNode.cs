namespace UILibrary
{
	/// <summary>
	/// A node of the terrain's quadtree. UITerrainSystem only holds a reference to one; the terrain
	/// is drawn in fixed patches, so the node carries nothing.
	/// </summary>
	internal class QuadTreeNode
	{
	}
}
