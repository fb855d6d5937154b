/*
 * Lets an owner expose its nodes and find the hole nearest a point in an edit view.
 */
namespace Galmevo.CommonDesign
{
	public interface INodeOwner
	{
		int NodeCount { get; }
		System.Collections.Generic.IEnumerable<BaseNode> Nodes();

		BaseHole FindNearestHole(Galmevo.EVLibrary.IEditView EditView, int x, int y);
	}
}
