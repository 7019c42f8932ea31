/*
 * Holds a user's display name, email and avatar, each possibly null.
 */
namespace LorsaRo.BO.Com.Graph
{
    public class CachedUser
    {
        public string? DisplayName { get; set; }
        public string? Email       { get; set; }
        public string? Avatar      { get; set; }
    }
}
