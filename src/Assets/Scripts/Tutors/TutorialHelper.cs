/*
 * A global switch for skipping animations, readable as a property or through IsSkipAnimations.
 */
namespace Tutors
{
	public static class TutorialHelper
	{
		public static bool skipAnimations { get; set; }

		public static bool IsSkipAnimations()
		{
			return skipAnimations;
		}
	}
}
