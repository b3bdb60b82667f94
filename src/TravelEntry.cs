/*
 * Plain settable fields for one travel entry, with no validation and no defaults beyond the type
 * defaults.
 */
namespace PvZRHModfied
{
    // 旅行词条
    public class TravelEntry
    {
        public string Tag { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public int Type { get; set; }
        public int Id { get; set; }
        public bool IsEnabled { get; set; }
    }
}
