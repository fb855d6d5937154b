// Stand-ins for two host program libraries the design core names but does not call into:
// Galmevo.EVLibrary (the plan view editor) and Galmevo.Tabulator (measurement histories).
namespace Galmevo.EVLibrary
{
	/// <summary>A view of the blast the user edits in.</summary>
	public interface IEditView
	{
	}
}

namespace Galmevo.Tabulator
{
	/// <summary>The base of the classes that keep a history of measured values.</summary>
	public class MeasureHistory<T>
	{
	}
}
