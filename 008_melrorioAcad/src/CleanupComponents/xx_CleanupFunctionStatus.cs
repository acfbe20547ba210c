/*
 * Possible outcomes of a cleanup function, including one for not yet run.
 */
namespace melrorio.Acad.CleanupComponents
{
    public enum xx_CleanupFunctionStatus : int
    {
        Failed = 0,
        Succeeded = 1,
        NotExcecutedYet = 2
    }
}
