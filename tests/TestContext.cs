using Galmevo.RMLibrary;

namespace Galmevo.CommonDesign.Tests
{
	/// <summary>Opens a new blast as the host program does before it calls the design core.</summary>
	internal static class TestContext
	{
		public static BlastContext NewBlast()
		{
			BlastContext.Context = new BlastContext();
			return BlastContext.Context;
		}

		public static ExplResource AddExplosive(this BlastContext context, string rid, double density, bool stemming = false)
		{
			var expl = new ExplResource { RID = rid, Name = rid, Abbrev = rid, Density = density, Stemming = stemming };
			context.Resources.Add(expl);
			return expl;
		}
	}
}
