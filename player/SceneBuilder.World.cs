// Stand-in for the scene's world settings: the day/night cycle's inspector values, the sandstorm prefab, the one-shot
// sound as a stimulus the creatures hear, the bird prefab, and the serial speedometer (speedWriteScript: with usb.txt
// naming a serial port it writes the car's speed there, a byte a frame; without it it stays off).
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static GameObject stormPrefab;

        public static void World(GameObject root, itemdatabase db)
        {
            DayNightValues(root.GetComponentInChildren<napszakvaltakozas>());
            db.storms = new[] { Storm() };
            var main = root.GetComponentInChildren<mainscript>();
            Stimulus(main.Audio);
            if (birdPrefab == null) birdPrefab = Bird();
            main.randomFlyerPrefab = birdPrefab;
            // 0 to 255 over a 360° dial of 240 km/h (1.5° per km/h)
            var sw = Add<speedWriteScript>(root, "Speedometer");
            sw.angleMultiplier = 1.5f; sw.minWrite = 0f; sw.maxWrite = 255f;
        }

        static GameObject birdPrefab;

        // The sun's path (degrees: rises at -10, noon around 90, sets at 190; the moon from 10 to 170), the light and
        // exposure, the temperatures per biome (desert, snow, green: °C by day, by night, added at noon), the heat haze
        // from 30 °C, and how fast developer mode's F2/F3 turn the clock (a phase in 250 frames).
        static void DayNightValues(napszakvaltakozas n)
        {
            n.midnightAngleR = -10f; n.dayAngleMin = 10f; n.dayAngleMax = 170f; n.midnightAngleE = 190f;
            n.minMoonAngle = 10f; n.maxMoonAngle = 170f;
            n.dayIntensity = 1f; n.noonIntensity = 1.3f; n.nightIntensity = 0.15f;
            n.dayAmbient = 1f; n.nightAmbient = 0.15f;
            n.minReflection = 0.1f; n.maxReflection = 1f;
            n.minExposure = 0.3f; n.maxExposure = 1.3f;
            n.tempDays = new[] { 32f, -4f, 20f };
            n.tempNights = new[] { 8f, -18f, 6f };
            n.tempAddNoons = new[] { 10f, 4f, 6f };
            n.heatHazeTempMin = 30f; n.heatHazeTempMax = 45f;
            n.tekeresSpeed = 0.2f;
        }

        // itemdatabase.storms[0]: a sandstorm with its two dust particle systems (big and small).
        static GameObject Storm()
        {
            if (stormPrefab != null) return stormPrefab;
            stormPrefab = Engine.NewPrefab("SandStorm");
            var s = stormPrefab.AddComponent<sandstormscript>();
            s.bigParticles = PrefabChild(stormPrefab, "BigDust").AddComponent<ParticleSystem>();
            s.smallParticles = PrefabChild(stormPrefab, "SmallDust").AddComponent<ParticleSystem>();
            return stormPrefab;
        }
    }
}
