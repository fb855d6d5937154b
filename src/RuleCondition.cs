using System.ComponentModel;

namespace Galmevo.CommonDesign
{
	/// <summary>How a rule compares a value with its threshold.</summary>
	public enum RuleCondition
	{
		[Description("<=")] rcLessThan,
		[Description(">")] rcGreaterThan
	}
}
