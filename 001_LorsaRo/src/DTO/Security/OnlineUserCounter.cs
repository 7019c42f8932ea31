/*
 * Holds one static boolean that starts false and is shared by every caller.
 */
namespace LorsaRo.DTO.Security
{
    public static class OnlineUserCounter
    {
        public static bool SecChe { get; set; } = false;
    }
}
