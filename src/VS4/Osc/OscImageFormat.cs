/*
 * Declares OscImageFormat; None comes last at 2, so a default value is JPG.
 */
namespace VS4.Osc {
    
    public enum OscImageFormat {
        JPG,
        PNG,
        None
    }
}
