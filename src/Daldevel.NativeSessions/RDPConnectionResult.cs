/*
 * Pairs an integer error code with a success flag; defaults are 0 and false.
 */
namespace Daldevel.NativeSessions
{
    public struct RDPConnectionResult
    {
        public int ErrorCode { get; set; }
        public bool Succesful { get; set; }
    }
}
