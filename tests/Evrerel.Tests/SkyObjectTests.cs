/*
 * Checks the sky object data loaded by GameHost.Setup and the conversions behind it. These are
 * facts looked up by key, search group titles and icons, RA/Dec to direction vectors, horizontal
 * coordinates for a fixed observer, and the hour and degree string formats. Alt and azm are read
 * through the static SkyCore.navigator, so tests that set it put back a new Navigator afterwards.
 */
using System;
using Evrerel.MathLib;
using Evrerel.StarWalk;
using UnityEngine;
using Xunit;

public class SkyObjectTests
{
	// Washington, 1987 April 10, 19:21 UT (a worked example of the horizontal-coordinates conversion).
	static Navigator Washington()
	{
		var navigator = new Navigator();
		navigator.latitude = 38.921389;
		navigator.longitude = -77.065556;
		navigator.julianDate = 2446896.30625;
		return navigator;
	}

	[Fact]
	public void ConstellationsComeFromTheDataWithTheirFacts()
	{
		GameHost.Setup();
		var constellations = SkyCore.objects.constellations;
		Assert.Equal(5, constellations.Count);
		// Each id equals its index in the list.
		for (int i = 0; i < constellations.Count; i++)
			Assert.Equal(i, constellations[i].id);
		var orion = constellations[0];
		Assert.Equal("Ori", orion.tag);
		Assert.Equal("Orion", orion.Title);
		Assert.Equal("Orion The Hunter", orion.Search);
		// RA and DEC come back as formatted strings, and an unknown key gives null.
		Assert.Equal("5h 34m 36s", orion.GetValueForKey("RA"));
		Assert.Equal("+5° 57′ 0″", orion.GetValueForKey("DEC"));
		Assert.Equal("7", orion.GetValueForKey("CONSTELLATION_STAR_COUNT"));
		Assert.Null(orion.GetValueForKey("NO_SUCH_KEY"));
	}

	[Fact]
	public void DeepSkyObjectsGetNamesTypesDistancesAndTheSkyOfTheMoment()
	{
		GameHost.Setup();
		var dsos = SkyCore.objects.deepSpaceObjects;
		var m31 = dsos.Find(d => d.tag == "M31");
		Assert.Equal("M31 Andromeda Galaxy", m31.Title);
		Assert.Equal("Spiral galaxy", m31.GetValueForKey("DSO_TYPE"));
		Assert.Equal("778 kpc", m31.GetValueForKey("DISTANCE_FROM_SUN"));
		Assert.Equal("Andromeda", m31.GetValueForKey("CONSTELLATION"));
		// Downloaded sprites carry a web address, while M42's is a Resources path, as
		// SkyLayerTests expects when it shows M42 straight away.
		Assert.Equal("http://content.sky-data.example/dso/small/M31.png", m31.smallTextureURL);
		Assert.Equal("Textures/DSO/Small/M42", dsos.Find(d => d.tag == "M42").smallTextureURL);
		Assert.Equal("M13 Globular cluster", dsos.Find(d => d.tag == "M13").Title);
	}

	[Fact]
	public void SearchGroupsAreLocalizedAndTakeTheirIconByType()
	{
		GameHost.Setup();
		// The icon path gets an @2x suffix when PixelScale(1) is at least 2, so the texture is
		// registered under the same name the group asks for.
		string suffix = Utils.PixelScale(1) >= 2f ? "@2x" : "";
		var comet = new Texture2D(2, 2);
		EngineHost.RegisterAsset("Textures/Interface/Search/Other/Comet" + suffix, comet);
		Assert.Equal("Comets", new SearchObjectGroup("group_comets", SkyObjectType.Comet).Title);
		Assert.Same(comet, new SearchObjectGroup("group_comets", SkyObjectType.Comet).Icon);
		// Nothing is registered for the star icon, so Icon is null.
		Assert.Null(new SearchObjectGroup("group_stars", SkyObjectType.Star).Icon);
	}

	[Fact]
	public void DirectionFollowsRaAndDecInTheSkyFrame()
	{
		// The expected vector has length 1 with y = -sin 45°. Its x and z of ±0.5 fit an RA of 15
		// hours (225°) on a 45° cosine.
		AssertClose(new Vector3D(0.5, -Math.Sqrt(0.5), -0.5), Navigator.Direction(15, -45));
		var dso = new DeepSpaceObject();
		dso.ra = 15;
		dso.dec = -45;
		// A DeepSpaceObject's direction comes from its ra and dec through the same function.
		AssertClose(Navigator.Direction(15, -45), dso.direction);
	}

	[Fact]
	public void HorizontalCoordinatesForAKnownPlaceAndTime()
	{
		SkyCore.navigator = Washington();
		var venus = new DeepSpaceObject();
		venus.ra = 23.154622;
		venus.dec = -6.719892;
		// alt and azm are computed against SkyCore.navigator, so the navigator must be set before
		// they are read.
		Assert.Equal(15.1249, venus.alt, 2);
		Assert.Equal(248.0337, venus.azm, 2);

		// Greenwich, noon of the June solstice 2000: the Sun (through the Earth's elements) stands south at 90° - 51.48° + 23.44°.
		var greenwich = new Navigator();
		greenwich.julianDate = 2451717.0;
		SkyCore.navigator = greenwich;
		Assert.Equal(61.96, greenwich.Sun.alt, 1);
		// The azimuth must be just under 180, due south, within 1.5 degrees.
		Assert.InRange(greenwich.Sun.azm, 178.5, 180);
		// A default navigator is put back so later tests do not inherit this place and time.
		SkyCore.navigator = new Navigator();
	}

	[Fact]
	public void FormatsRoundToWholeSecondsAndCarry()
	{
		// 1.99999 h is 7199.964 s, which rounds to 7200 s and carries into the hours. The minus
		// sign is kept even when the hour part is zero.
		Assert.Equal("2h 0m 0s", FormatUtils.HourToString(1.99999));
		Assert.Equal("-0h 30m 0s", FormatUtils.HourToString(-0.5));
		// -5.39° is 5° 23.4′, which is 5° 23′ 24″, whichever bool is passed. 9.99999 carries to a
		// whole +10.
		Assert.Equal("-5° 23′ 24″", FormatUtils.DegreeToString(-5.39, true));
		Assert.Equal("-5° 23′ 24″", FormatUtils.DegreeToString(-5.39, false));
		Assert.Equal("+10° 0′ 0″", FormatUtils.DegreeToString(9.99999, true));
	}

	[Fact]
	public void LocalizeFallsBackToTheKey()
	{
		Assert.Equal("Orion Nebula", Localization.Localize("name_M42"));
		// A key with no translation comes back unchanged.
		Assert.Equal("name_M13", Localization.Localize("name_M13"));
		// Without a localized name an object is titled with its own name.
		Assert.Equal("Sirius Alpha Canis Majoris", ObjectsDB.GetStarObject(0).Search);
	}

	static void AssertClose(Vector3D expected, Vector3D actual)
	{
		// Compares by the length of the difference vector, and prints both vectors when it exceeds
		// 1e-9.
		Assert.True((expected - actual).magnitude < 1e-9, "expected " + expected.x + "," + expected.y + "," + expected.z + " got " + actual.x + "," + actual.y + "," + actual.z);
	}
}
