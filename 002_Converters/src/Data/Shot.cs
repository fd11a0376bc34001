/*
 * A stored shot record, kept in DatabaseManager's Shot table by its Id;
 * SessionAndActivityManager.AddShot builds one from a flight through a converter and links it to
 * an activity before storing it.
 */
using System;

namespace Data
{
    /// <summary>
    /// A stored shot of an activity, with the flight's values and what the game adds.
    /// </summary>
    public class Shot : DataEntry
    {
        /// <summary>
        /// Id of the open sub-activity when the shot was added, else of the open activity;
        /// CloseAndDeleteCurrentActivities and GetLastShotFromCurrentActivity find an activity's
        /// shots by this id.
        /// </summary>
        public int ActivityId { get; set; }
        public float BackSpin { get; set; }
        public float BallSpeed { get; set; }
        public float VerticalLaunchAngle { get; set; }
        public float HorizontalLaunchAngle { get; set; }
        public float DescentAngle { get; set; }
        public float SideSpin { get; set; }
        public float ClubHeadSpeed { get; set; }
        public float CarryDistance { get; set; }
        public float RollDistance { get; set; }
        public float Offline { get; set; }
        public float Altitude { get; set; }
        public float SmashFactor { get; set; }
        public float FlightTime { get; set; }
        public int ClubType { get; set; }
        public string ClubName { get; set; }
        public DateTime ShotDate { get; set; }
        public string Dexterity { get; set; }
        public float CarryPosX { get; set; }
        public float CarryPosY { get; set; }
        public float TotalPosX { get; set; }
        public float TotalPosY { get; set; }
        public int HoleNumber { get; set; }
        public string UnitOfMeasure { get; set; }
        public int TotalDistance { get; set; }
        public bool IsFavorite { get; set; }
        public int GameXStart { get; set; }
        public int GameYStart { get; set; }
        public float Score { get; set; }
    }
}
