/*
 * Lists fill styles: hollow and solid, six pattern fills valued 2 to 7, and five gradient kinds
 * valued 64 to 68.
 */
namespace PropertyDescriptors.XmlDialog {
    internal enum FillStyle {
        Hollow = 0,
        Solid = 1,
        BackwardDiagonal = 2,
        ForwardDiagonal = 3,
        Cross = 4,
        DiagonalCross = 5,
        Horizontal = 6,
        Vertical = 7,
        GradientHorz = 64,
        GradientVert = 65,
        GradientBackDiag = 66,
        GradientForeDiag = 67,
        GradientRadial = 68,
    }
}
