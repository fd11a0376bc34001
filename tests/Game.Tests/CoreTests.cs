using Converters;
using Data;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void ConverterKeepsTheFlightValuesBothWays()
    {
        Engine.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "golf-tests", System.Guid.NewGuid().ToString("N"));
        var flight = new TFlightData
        {
            esnShotId = 7, carry = 150.6f, roll = 10.6f, offline = -3.2f, side = 2.5f, sideSpin = -400f, backSpin = 6100f,
            totalSpeedMPH = 118f, launchAngle = 17f, clubSpeed = 84f, maxHeight = 28f, travelTime = 5.5f, clubName = "7I", isLefty = true
        };
        var converter = new ShotFlightDataConverter();

        Shot shot = converter.Convert(flight);
        Assert.Equal(162, shot.TotalDistance);
        Assert.Equal("L", shot.Dexterity);
        Assert.Equal(2.5f, shot.HorizontalLaunchAngle);

        TFlightData back = converter.Convert(shot);
        Assert.Equal(7, back.esnShotId);
        Assert.True(back.isLefty);
        Assert.Equal(new[] { 150.6f, 10.6f, -3.2f, 2.5f, -400f, 6100f, 118f, 17f, 84f, 28f, 5.5f },
            new[] { back.carry, back.roll, back.offline, back.side, back.sideSpin, back.backSpin, back.totalSpeedMPH, back.launchAngle, back.clubSpeed, back.maxHeight, back.travelTime });
        Assert.Equal("7I", back.clubName);

        flight.isLefty = false;
        flight.esnShotId = 8;
        Assert.Equal("R", converter.Convert(flight).Dexterity);
    }
}
