/*
 * Plays one randomly chosen win animation from a prefab. PlayRandomAnimation instantiates the
 * prefab under the UI and runs StartAnimation. That coroutine shows every card, waits 2.5 seconds
 * and runs the motion picked by the serialized type. It then waits 5 seconds, raises the static
 * AnimationEnd event and destroys the manager. Awake keeps one live manager in a static field, and
 * a second copy destroys its own object; OnDestroy clears the field only for the registered
 * manager.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class CardsAnimationManager : MonoBehaviour
{
    // Instance
    private static CardsAnimationManager currentManager;

    // Scripting
    private static System.Random rand = new System.Random();

    // Ingame Objects
    [SerializeField]
    private CardAnimated[] cards;
    [SerializeField]
    private Type type;

    // Events
    public static event EventHandler AnimationEnd;

    /// <summary>
    /// Handlers run before the object is destroyed, and they receive this manager as sender.
    /// </summary>
    protected virtual void OnAnimationEnd(EventArgs e)
    {
        if (AnimationEnd != null)
            AnimationEnd(this, e);
        Destroy(gameObject);
    }

    private void Awake()
    {
        if (currentManager == null)
            currentManager = this;
        else if (currentManager != null)
            Destroy(gameObject);
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
        if (currentManager == this)
            currentManager = null;
    }

    public enum Type
    {
        Sword,
        Crown,
        Packman,
        Smile,
        YouWin,
        Castle,
        Club,
        Diamond,
        Heart,
        Spade
    }

    public static void PlayRandomAnimation()
    {
        // Next(n) returns 0 to n-1, so every prefab in the array is equally likely.
        CardsAnimationManager currentScript = Instantiate(Prefabs.Instance.animationManagers[rand.Next(Prefabs.Instance.animationManagers.Length)]).GetComponent<CardsAnimationManager>();
        currentScript.transform.SetParent(UI.Instance.transform);
        currentScript.StartCoroutine(currentScript.StartAnimation());
    }
    public IEnumerator StartAnimation()
    {
        // Showing
        foreach (CardAnimated card in cards)
        {
            card.ShowCard();
        }
        // The wait leaves the cards time to finish Appearing, which takes about two seconds.
        yield return new WaitForSeconds(2.5f);

        // Move
        float t = 0;
        Vector3 rotationVector = Vector3.forward;
        float velocity;
        // Crown, Castle, Club, Diamond, Heart and Spade have no case of their own and fall to
        // default.
        switch (type)
        {
            case Type.Sword:
                velocity = 0;
                // While t is at most 1, velocity grows by 0.01 per second; after that it shrinks.
                // Math.Abs keeps t rising even if velocity turns negative. The rotation per frame
                // is 7.2 × t degrees, so the spin speeds up until t passes 2.
                while (t <= 2)
                {
                    if (t <= 1)
                        velocity += 0.01f * Time.deltaTime;
                    else
                        velocity -= 0.01f * Time.deltaTime;
                    t += Math.Abs(velocity);
                    transform.Rotate(rotationVector * 7.2f * t);
                    yield return null;
                }

                t = 0;
                // Velocity carries over from the spin. The object moves along its local diagonal
                // by 100 × t units each frame, so it leaves faster and faster until t passes 1.
                Vector3 direction = new Vector3(1, 1);
                while (t <= 1)
                {
                    velocity += 0.01f * Time.deltaTime;
                    t += velocity;
                    transform.Translate(direction * 100f * t, Space.Self);
                    yield return null;
                }
                break;
            case Type.Packman:
                // The timeline types play the PlayableDirector on this object, wait for it, and
                // then throw the cards.
                GetComponent<PlayableDirector>().Play();
                yield return new WaitForSeconds(3);
                BlowUpCards();
                break;
            case Type.Smile:
                GetComponent<PlayableDirector>().Play();
                yield return new WaitForSeconds(4);
                BlowUpCards();
                break;
            case Type.YouWin:
                BlowUpCards();
                break;
            default:
                // Same ramp as the Sword spin, but only 3 × t degrees per frame, after which the
                // cards are thrown.
                velocity = 0;
                while (t <= 2)
                {
                    if (t <= 1)
                        velocity += 0.01f * Time.deltaTime;
                    else
                        velocity -= 0.01f * Time.deltaTime;
                    t += Math.Abs(velocity);
                    transform.Rotate(rotationVector * 3 * t);
                    yield return null;
                }
                BlowUpCards();
                break;
        }
        yield return new WaitForSeconds(5);
        OnAnimationEnd(null);
    }

    /// <summary>
    /// Cards with no body are skipped. A gravity scale of 120 makes the cards fall fast. Next(1600)
    /// gives horizontal impulses from -900 to 699, Next(1100) gives vertical ones from 600 to 1699,
    /// and the torque runs from 5 to 19.
    /// </summary>
    private void BlowUpCards()
    {
        foreach (CardAnimated card in cards)
        {
            if (card?.rigidbody2d == null)
                continue;
            card.rigidbody2d.gravityScale = 120;
            card.rigidbody2d.AddForce(new Vector2(-900 + rand.Next(1600), 600 + rand.Next(1100)), ForceMode2D.Impulse);
            card.rigidbody2d.AddTorque(5 + rand.Next(15), ForceMode2D.Impulse);
        }
    }
}
