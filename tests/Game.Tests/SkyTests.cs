using Tellafen.FarlandSkies.Core.DotParams;
using Tellafen.FarlandSkies.LowPoly.DotParams;
using UnityEngine;
using Xunit;

// The day/night cycle, the sun time a late joiner gets, and the sky parameter lists.
public class SkyTests
{
    static SkyboxCycleManager Sky() { return ZooicideNetworkManager.instance.skyBox; }

    [Fact]
    public void LateJoinerTakesTheMastersSunTimeAndTheCycleGoesOn()
    {
        RoundTests.JoinAnnsRoom(1);
        SentMessage ask = PhotonHost.Sent.Find(m => m.Method == "RequestSunTime");
        Assert.True(ask.Target == PhotonTargets.MasterClient && PhotonNetwork.player.Equals(ask.Args[0]));
        // the buffered round start comes first; the master's answer waits for the map to load
        PhotonHost.RemoteRpc("ann", 999, "StartQuickplay");
        PhotonHost.RemoteRpc("ann", 999, "SetSunTime", 70f);
        Game.Wait(2.4f);
        Assert.InRange(Sky().CycleProgress, 70f, 70.1f);
        // a cycle is 300 s: 3 s moves it one hundredth
        Game.Wait(3);
        Assert.InRange(Sky().CycleProgress, 71f, 71.1f);
    }

    [Fact]
    public void CycleStopsAtNightOnceTheCountdownStartsAndMasterSharesItsTime()
    {
        RoundTests.CustomLobby(1, false);
        // before any countdown the night passes, and the cycle wraps after 100
        Sky().CycleProgress = 79.9f;
        Game.Wait(0.5f);
        Assert.True(Sky().CycleProgress > 80f);
        Sky().CycleProgress = 99.9f;
        Game.Wait(0.5f);
        Assert.InRange(Sky().CycleProgress, 0f, 0.1f);
        // the countdown holds the cycle at nightfall
        Game.Click("StartGame");
        Sky().CycleProgress = 79.9f;
        Game.Wait(0.5f);
        Assert.Equal(80f, Sky().CycleProgress);
        // a late joiner asks the master for its sun time
        PhotonHost.RemoteRpc("dan", 999, "RequestSunTime", PhotonHost.Remote("dan"));
        EngineHost.Step();
        SentMessage answer = PhotonHost.Sent.Find(m => m.Method == "SetSunTime");
        Assert.Equal("dan", answer.Player.name);
        Assert.Equal(80f, answer.Args[0]);
    }

    static readonly Color Black = new Color(0, 0, 0), White = new Color(1, 1, 1);

    static void Near(float t, Color actual)
    {
        Assert.True(Mathf.Abs(actual.r - t) < 1e-4f && Mathf.Abs(actual.b - t) < 1e-4f, t + " != " + actual);
    }

    // Keys at 20 (black, 0) and 80 (white, 4): 50 is halfway, 10 and 90 blend across the wrap.
    [Fact]
    public void ParameterListsBlendBetweenKeysAndAcrossTheWrap()
    {
        SkyParamsList sky = new SkyParamsList();
        sky.Params.Add(new SkyParam { Time = 80, TopColor = White, MiddleColor = White, BottomColor = White, CloudsTint = White });
        sky.Params.Add(new SkyParam { Time = 20, TopColor = Black, MiddleColor = Black, BottomColor = Black, CloudsTint = Black });
        Near(0.5f, sky.GetParamPerTime(50).CloudsTint);
        Near(0.25f, sky.GetParamPerTime(10).BottomColor);
        Near(0.75f, sky.GetParamPerTime(90).MiddleColor);
        Near(0, sky.GetParamPerTime(20).TopColor);

        StarsParamsList stars = new StarsParamsList { Params = { new StarsParam { Time = 20, TintColor = Black }, new StarsParam { Time = 80, TintColor = White } } };
        Near(0.25f, stars.GetParamPerTime(10).TintColor);
        CloudsParamsList clouds = new CloudsParamsList { Params = { new CloudsParam { Time = 20, TintColor = Black }, new CloudsParam { Time = 80, TintColor = White } } };
        Near(0.75f, clouds.GetParamPerTime(90).TintColor);

        SunParamsList sun = new SunParamsList(2);
        sun.Add(20, new SunParam { Time = 20, LightColor = Black, LightIntencity = 0 });
        sun.Add(80, new SunParam { Time = 80, LightColor = White, LightIntencity = 4 });
        Near(0.25f, sun.GetParamPerTime(35).LightColor);
        Assert.Equal(1f, sun.GetParamPerTime(10).LightIntencity, 4);

        MoonParamsList moon = new MoonParamsList(2);
        moon.Add(20, new MoonParam { Time = 20, TintColor = Black, LightIntencity = 0 });
        moon.Add(80, new MoonParam { Time = 80, TintColor = White, LightIntencity = 4 });
        Assert.Equal(3f, moon.GetParamPerTime(90).LightIntencity, 4);
        Near(0.75f, moon.GetParamPerTime(90).TintColor);

        // an empty list warns and keeps one default key
        MoonParamsList none = new MoonParamsList(0);
        Assert.Equal(new MoonParam().LightIntencity, none.GetParamPerTime(30).LightIntencity);
        Assert.Single(none);
    }
}
