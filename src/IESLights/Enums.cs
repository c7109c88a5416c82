/*
 * Declares enums for normalization mode, photometric type, and horizontal and vertical types.
 */
namespace IESLights
{
    public enum NormalizationMode
    {
        Linear,
        Logarithmic,
        EqualizeHistogram
    }

    public enum PhotometricType
    {
        /// <summary>
        /// The explicit start at 1 makes TypeB 2 and TypeA 3, so no member is 0.
        /// </summary>
        TypeC = 1,
        TypeB,
        TypeA
    }

    public enum HorizontalType { Full, Half, Quadrant, None }
    public enum VerticalType { Full, Bottom, Top }
}
