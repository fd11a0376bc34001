/*
 * Maps golf shot records to flight data records and back, field by field. The forward direction
 * builds a new TFlightData from a Shot. The reverse direction fetches a Shot by the flight data's
 * shot id and overwrites its fields. Some Shot fields have no flight data counterpart, so the
 * reverse direction sets them to fixed values.
 */
using Common.Permanent.Data;
using Enums;
using System;
using Uni2DAnalytics.Model;
using UnityEngine;
using Data;


namespace Converters
{
	internal class ShotFlightDataConverter : Converter<Shot, TFlightData>
    {
		public ShotFlightDataConverter() {

		}
        public override TFlightData Convert(Shot shot)
        {
			// Both horizontalAngle and side are filled from HorizontalLaunchAngle. isLefty is true
			// only when Dexterity is exactly "L".
			return new TFlightData()
			{
				esnShotId = shot.Id,
				backSpin = shot.BackSpin,
				totalSpeedMPH =  shot.BallSpeed,
				launchAngle = shot.VerticalLaunchAngle,
				horizontalAngle =  shot.HorizontalLaunchAngle,
				side = shot.HorizontalLaunchAngle,
				descentAngle = shot.DescentAngle,
				sideSpin = shot.SideSpin,
				clubSpeed = shot.ClubHeadSpeed,        
				carry = shot.CarryDistance,
				roll = shot.RollDistance,
			    offline = shot.Offline,
				maxHeight = shot.Altitude,
				smashFactor = shot.SmashFactor,
				travelTime = shot.FlightTime,
				clubTypeID = shot.ClubType,
				clubName = shot.ClubName,
				dateOfHit = shot.ShotDate,
				isLefty = shot.Dexterity == "L",
				carryPosX = shot.CarryPosX,
				carryPosY = shot.CarryPosY,
				totalPosX = shot.TotalPosX,
				totalPosY = shot.TotalPosY
			};
		}


        public override Shot Convert(TFlightData flightData)
        {
            // Looks up the Shot by esnShotId, so the fields set below are written onto that
            // instance.
            var shot = DataEntry.GetInstance<Shot>(flightData.esnShotId);

            shot.BackSpin = flightData.backSpin;
            shot.BallSpeed = flightData.totalSpeedMPH;
            shot.VerticalLaunchAngle = flightData.launchAngle;
            // Reads side, not horizontalAngle; the forward direction filled both from the same
            // value.
            shot.HorizontalLaunchAngle = flightData.side;
            shot.DescentAngle = flightData.descentAngle;
            shot.SideSpin = flightData.sideSpin;
            // HoleNumber and UnitOfMeasure get fixed values because flight data carries neither.
            shot.HoleNumber = 0;
            shot.UnitOfMeasure = "I";
            shot.ClubHeadSpeed = flightData.clubSpeed;        
            shot.CarryDistance = flightData.carry;
            shot.RollDistance = flightData.roll;
			// Carry and roll are rounded separately before adding, e.g. carry 150.6 and roll 10.4
			// give 151 + 10 = 161.
			shot.TotalDistance = Mathf.RoundToInt(flightData.carry) + Mathf.RoundToInt(flightData.roll);        
            shot.Offline = flightData.offline;
            shot.Altitude = flightData.maxHeight;
            shot.SmashFactor = flightData.smashFactor;
            shot.FlightTime = flightData.travelTime;
            shot.IsFavorite = false;
            shot.ClubType = flightData.clubTypeID;
            shot.ClubName = flightData.clubName;
            shot.ShotDate = flightData.dateOfHit;
            // Any value other than "L" on the forward trip comes back as "R".
            shot.Dexterity = flightData.isLefty?"L":"R";
            shot.GameXStart = 0;
            shot.GameYStart = 0;
            shot.CarryPosX = flightData.carryPosX;
            shot.CarryPosY = flightData.carryPosY;
            shot.TotalPosX = flightData.totalPosX;
            shot.TotalPosY = flightData.totalPosY;
            return shot;
		}
    }
}
