/*
 * Declares ambient occlusion sample-count levels and a plain struct holding render target sizes.
 */
namespace AmplifyOcclusion
{
	public enum SampleCountLevel
	{
		Low,
		Medium,
		High,
		VeryHigh
	}

	public struct TargetDesc
	{
		public int fullWidth;
		public int fullHeight;
		public int width;
		public int height;
		public float oneOverWidth;
		public float oneOverHeight;
	}
}
