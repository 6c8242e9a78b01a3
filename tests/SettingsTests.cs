using CyviRa.Settings;
using UnityEngine;
using Xunit;

[EasySettings]
public class ProbeSettings : EasySettingsProvider<ProbeSettings>
{
    [SerializeField] private float _volume;
    public int inits;
    public float Volume { get { return _volume; } }
    public override void RuntimeInit() { inits++; }
}

public class SettingsTests : TestBase
{
    [Fact]
    public void SettingsLoadOnceFromTheAssetNamedAfterTheirType()
    {
        var settings = ProbeSettings.Instance;

        Assert.Equal(0.25f, settings.Volume);
        Assert.Equal(1, settings.inits);
        Assert.Same(settings, ProbeSettings.Instance);
    }
}
