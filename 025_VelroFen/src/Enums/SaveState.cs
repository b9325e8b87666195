/*
 * Outcome of a wizard page's validation, starting as NotSaved.
 */
namespace VelroFen.Enums
{
    public enum SaveState
    {
        NotSaved,
        Checked,
        Saved,
        SavedWithErrors
    }
}
