/*
 * Flies a coin from a fixed origin to a given point in one second, with a coin icon and two
 * particle trails, while a shroud fades in at the start and out at the end. PlayAnimation wraps
 * the flight sequence built by CreateCoinFlight in an outer sequence that drives the shroud and
 * hands the caller's callback to HDShroudView.FadeOut.
 */
using DG.Tweening;
using UnityEngine;

public class HDCoinsFlySimple : MonoBehaviour
{
    [SerializeField]
    private Transform originStartPosition;
    [SerializeField]
    private GameObject coinPrototype;
    [SerializeField]
    private GameObject coinIconFX;
    [SerializeField]
    private GameObject starsTrailFX;
    [SerializeField]
    private GameObject coinsTrailFX;
    private const float TOTAL_DURATION = 1f;
    
    /// <summary>
    /// Stop then Clear removes particles left from an earlier flight before Play restarts the
    /// trail.
    /// </summary>
    private void ReInitVFX(ParticleSystem particleSystem)
    {
        particleSystem.Stop();
        particleSystem.Clear();
        particleSystem.Play();
    }

    private void StopVFX(ParticleSystem particleSystem)
    {
        particleSystem.Stop();
    }

    /// <summary>
    /// The icon and both trails are switched on here, when the sequence is built, not when it
    /// starts; OnStart only snaps the coin to the start point and OnComplete stops the trails and
    /// hides the icon.
    /// </summary>
    private Sequence CreateCoinFlight(GameObject coin, Vector2 startPosition, Vector2 endPosition)
    {
        coinIconFX.SetActive(true);

        ReInitVFX(starsTrailFX.GetComponent<ParticleSystem>());
        ReInitVFX(coinsTrailFX.GetComponent<ParticleSystem>());

        return DOTween.Sequence().Append(coin.transform.
            DOMove(endPosition, TOTAL_DURATION)).
            OnStart(delegate
            { coin.transform.position = startPosition; }
            ).
        OnComplete(delegate
            {
                StopVFX(starsTrailFX.GetComponent<ParticleSystem>());
                StopVFX(coinsTrailFX.GetComponent<ParticleSystem>());
                coinIconFX.SetActive(false);
            }
        );
    }

    private void Start()
    {
        
        // The icon stays hidden until a flight is built.
        coinIconFX.SetActive(false);
    }

    /// <summary>
    /// Both points pass through Vector2, so their z is dropped and DOMove moves the coin at z 0.
    /// </summary>
    public void PlayAnimation(Vector3 destination, TweenCallback onComplete)
    {
        Vector2 origin = originStartPosition.position;

        var seq = CreateCoinFlight(coinPrototype, origin, destination);
        DOTween.Sequence().Append(seq).
            OnStart(delegate { HDShroudView.FadeIn(); }).
            OnComplete(delegate { HDShroudView.FadeOut(onComplete); });
    }
}
