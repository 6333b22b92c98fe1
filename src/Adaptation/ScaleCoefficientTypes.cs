/*
 * The scale coefficients of a device's screen, from 0.75 to 4, that InfoDevice picks by Screen.dpi.
 */
namespace Cyvatix.Adaptation
{
    public enum ScaleCoefficientTypes
    {
        X0_75,
        X1_00,
        X1_50,
        X2_00,
        X3_00,
        X4_00
    }
}
