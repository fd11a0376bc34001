namespace Data
{
    /// <summary>
    /// A stored record, known by its id within its type.
    /// </summary>
    public class DataEntry
    {
        public int Id { get; set; }
        public bool IsDirty { get; set; }

        /// <summary>
        /// The stored record of this type with the id, else a new one with it.
        /// </summary>
        public static T GetInstance<T>(int id) where T : DataEntry, new()
        {
            return DatabaseManager.Get<T>(id) ?? new T { Id = id };
        }
    }
}
