using Galmevo.EVLibrary;
using Calnoza.Utils;

namespace Galmevo.CommonDesign
{
	/// <summary>
	/// The interface that an object can implement in order to interract with the
	/// Tie and LeadIn objects. This interface was needed to break blasting logic
	/// from an inherited dependency to the TieLeadIn module.
	/// </summary>
	public interface ITieOwner
	{
		/// <summary>
		/// performUndo chooses whether the deletion is recorded for undo.
		/// </summary>
		void DeleteAllTies(bool performUndo);
		void DeleteAllPyroLeadins(bool performUndo);
	}
}
