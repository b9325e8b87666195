/*
 * Declares an empty model type with no fields, properties or methods.
 */
namespace PW.Frames.LorriraFramesModel
{
    public class FUniInformationModel
    {
    }
}
