namespace Data
{
    /// <summary>
    /// A played session of a game, or a part of one (a sub-activity, with its parent's id).
    /// </summary>
    public class Activity : DataEntry
    {
        public int ParentId { get; set; }
        public int TypeId { get; set; }
        public int SubTypeId { get; set; }
        public float DistanceToTarget { get; set; }
        public string AdditionalData { get; set; }
    }
}
