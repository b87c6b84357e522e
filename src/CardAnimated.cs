/*
 * Animates a card's entrance. ShowCard starts a coroutine that spins the card about a random axis,
 * moves it from the world origin to its placed position and grows it from zero scale, all over
 * about two seconds. The Rigidbody2D found in Awake is public so another component can launch the
 * card.
 */
using System.Collections;
using UnityEngine;

public class CardAnimated : MonoBehaviour
{
    // Scripting
    private static System.Random rand = new System.Random();

    // Object components
    public Rigidbody2D rigidbody2d;

    private void Awake()
    {
        rigidbody2d = GetComponent<Rigidbody2D>();
    }


    //Anims
    public void ShowCard()
    {
        // Unity can't start a coroutine on an inactive object, so a disabled card skips the
        // animation.
        if (isActiveAndEnabled)
            StartCoroutine(Appearing());
    }
    IEnumerator Appearing()
    {
        Vector3 startPosition = Vector3.zero, endPosition = transform.position;
        Quaternion endRotation = transform.rotation;
        Vector3 endScale = transform.localScale;
        Vector3 rotationVector = new Vector3();
        switch (rand.Next(3))
        {
            case 0:
                rotationVector = Vector3.up;
                break;
            case 1:
                rotationVector = Vector3.forward;
                break;
            case 2:
                rotationVector = Vector3.right;
                break;
        }

        float t = 0;
        while (t <= 1)
        {
            // t gains half the frame time, so the loop lasts about two seconds; at 720 degrees per
            // second that is roughly 1440 degrees of spin.
            t += .5f * Time.deltaTime;
            transform.Rotate(rotationVector * 720 * Time.deltaTime);
            transform.position = new Vector2(Mathf.Lerp(startPosition.x, endPosition.x, t), Mathf.Lerp(startPosition.y, endPosition.y, t));
            float scaleValue = Mathf.Lerp(0, endScale.x, t);
            // Both axes use the placed x scale, and the two-argument Vector3 sets z to 0.
            transform.localScale = new Vector3(scaleValue, scaleValue);
            yield return null;
        }
        // The spin leaves an arbitrary angle, so the placed rotation and scale are put back at the
        // end.
        transform.localScale = endScale;
        transform.rotation = endRotation;
    }
}
