/*
 * Plays a two-sided stripe effect. After 0.32 seconds it restarts three particle systems, moves
 * the two trails 2000 units apart in opposite local x directions over 1.8 seconds, and then stops
 * the explosion. The callback given to OnComplete is read when that delayed step runs, so it must
 * be set before then. It fires 0.3 seconds after the particles start and does not wait for the
 * trail movement.
 */
using UnityEngine;
using DG.Tweening;

public sealed class StripeEffect : MonoBehaviour {
    private TweenCallback onComplete;

    [SerializeField] private ParticleSystem leftFinalTrail;
    [SerializeField] private ParticleSystem rightFinalTrail;

    [SerializeField] private ParticleSystem explosion;

    void Start() {
        DOTween.Sequence().SetDelay(0.32f).AppendCallback(() => {
            // NOTE : 파티클 init
            this.EnableParticle(this.leftFinalTrail);
            this.EnableParticle(this.rightFinalTrail);
            this.EnableParticle(this.explosion);

            // NOTE : 파티클 이동
            DOTween.Sequence()
                .Append(this.leftFinalTrail.transform.DOLocalMoveX(2000f, 1.8f, false))
                .Join(this.rightFinalTrail.transform.DOLocalMoveX(-2000f, 1.8f, false))
                .OnComplete(() => {
                    // Only the explosion is stopped; both trails stay active at their end
                    // positions.
                    this.DisableParticle(this.explosion);   // NOTE : 파티클 정지
                });

            // NOTE : 이벤트 리스너
            if (this.onComplete != null) {
                DOTween.Sequence().SetDelay(0.3f).AppendCallback(this.onComplete);  
            }
        });
    }

    /// <summary>
    /// Activates and replays the system and its child systems, resetting time to zero so that a
    /// reused object plays from the start; null is ignored.
    /// </summary>
    void EnableParticle(ParticleSystem ps) {
        if (ps != null) {
            ps.gameObject.SetActive(true);
            ps.time = 0f;
            ps.Play();

            // The true argument includes inactive children, which matters because they are
            // switched on here.
            ParticleSystem[] childrenParticles = ps.transform.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem cps in childrenParticles) {
                cps.gameObject.SetActive(true);
                cps.time = 0f;
                cps.Play();

            }
        }
    }

    /// <summary>
    /// Children are deactivated and stopped before the root; null is ignored.
    /// </summary>
    void DisableParticle(ParticleSystem ps) {
        if (ps != null) {
            ParticleSystem[] childrenParticles = ps.transform.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem cps in childrenParticles) {
                cps.gameObject.SetActive(false);
                cps.Stop();
            }

            ps.gameObject.SetActive(false);
            ps.Stop();
        }
    }

    public void OnComplete(TweenCallback callback) {
        this.onComplete = callback;
    }
}
