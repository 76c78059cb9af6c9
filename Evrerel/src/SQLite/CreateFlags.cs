/*
 * Table creation bit flags; AllImplicit is ImplicitPK combined with ImplicitIndex.
 */
namespace SQLite
{
    [System.Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPK = 1,
        ImplicitIndex = 2,
        AllImplicit = 3,
        AutoIncPK = 4
    }
}
