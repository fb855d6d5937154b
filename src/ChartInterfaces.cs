using System.Drawing;

namespace Galmevo.CommonDesign.Interfaces
{
	/// <summary>A loading chart as the host program's views and reports hold it.</summary>
	public interface ILoadingChart
	{
		Size Size { get; set; }
	}

	/// <summary>A hole's loading and water as they stood at one moment.</summary>
	public interface ISnapshot
	{
		HoleLoading Loading { get; }
		double? AmtWater { get; }
		double? WetSides { get; }
	}

	/// <summary>An initiator actually placed in a hole, as the charging records give it.</summary>
	public interface IActualInitiatorClass
	{
	}
}
