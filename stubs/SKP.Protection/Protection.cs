// Stand-in for the licence module SKP.Protection, which asks a licence server whether this product may
// start. No licence server can be had here, so the check always refuses: Protect returns non-zero.
namespace SKP
{
    public static class Protection
    {
        /// <summary>Checks the licence of the given product; 0 means licensed. This stand-in always refuses.</summary>
        public static int Protect(int productCode)
        {
            return 1;
        }
    }
}
