/*
 * A pooled beam effect. On spawn the glow is shown again; Init turns the beam toward a direction,
 * colours both particle systems and starts them; DisableGlow stops and hides the glow until the
 * next spawn.
 */
using UnityEngine;

public sealed class PsRainbowBeam : MonoBehaviour, IPooledObject {
    [SerializeField] private ParticleSystem beam;
    [SerializeField] private ParticleSystem glow;

    public void OnObjectSpawn() {
        glow.gameObject.SetActive(true);
    }

    public void Init(Vector3 direction, Color color) {
        float angle = Vector3.Angle(Vector3.right, direction);
        // Vector3.Angle only returns 0 to 180, so a downward direction flips the sign: for
        // example, (0,-1) gives 90, then -90.
        if (direction.y < 0f) {
            angle = -angle;
        }
        transform.rotation = Quaternion.Euler(0f, 0f, angle);

        var beamMain = beam.main;
        beamMain.startColor = color;
        var glowMain = glow.main;
        glowMain.startColor = color;

        beam.Play();
        glow.Play();
    }

    public void DisableGlow() {
        glow.Stop();
        glow.gameObject.SetActive(false);
    }
}
