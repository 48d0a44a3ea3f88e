/*
 * Makes this object's child sprites twinkle. Awake scatters, rotates and scales each child at
 * random and gives it a StarElement with a random frame phase and fade period. Update then
 * advances every element each frame. An element steps through sprite frames 0,1,2,1,0 every
 * spriteDuration seconds and sets its alpha from alphaCurve over its duration. Each time the frame
 * sequence wraps, it picks a new duration from durationRange.
 */
using UnityEngine;

public class StarsPool : MonoBehaviour {

    [System.Serializable]
    public class StarElement 
    {
       /// <summary>
       /// Position in the five-step frame sequence (0..4), which maps to sprites 0,1,2,1,0, so
       /// sprites needs at least three entries.
       /// </summary>
       public int         state;
       public float       duration;
       public SpriteRenderer spriteRenderer;
       public float       spriteDuration;

       float              timeCounter = 0;
       float              spriteCounter = 0f;

       public float TimeCounter
        {
            get
            {
                return timeCounter;
            }

            set
            {
                timeCounter = value;
            }
        }

       public void UpdateElement(Vector2 range, AnimationCurve curve, Sprite[] sprites)
        {
           spriteCounter += Time.deltaTime;

           // Shows the sprite for the current step, then advances. After step 4 it wraps to 0 and
           // draws a new duration. For example, step 3 shows sprites[1] and moves to 4.
           if (spriteCounter >= spriteDuration)
            {
                switch (state)
                {
                    case 0:
                        spriteRenderer.sprite = sprites[0];
                        break;

                    case 1:
                        spriteRenderer.sprite = sprites[1];
                        break;

                    case 2:
                        spriteRenderer.sprite = sprites[2];
                        break;

                    case 3:
                        spriteRenderer.sprite = sprites[1];
                        break;

                    case 4:
                        spriteRenderer.sprite = sprites[0];
                        break;

                    default:
                        break;
                }

                state++;

                if (state > 4)
                {
                    state = 0;
                    duration = Random.Range(range.x, range.y);
                }

                spriteCounter = 0;
            }

            // Alpha follows the curve at the normalized time; with duration 2 and timeCounter 0.5
            // the curve is sampled at 0.25.
            spriteRenderer.color = new Color(1, 1, 1, curve.Evaluate(timeCounter / duration));

            timeCounter += Time.deltaTime;

            if (timeCounter >= duration)
            {
                timeCounter = 0;
            }
        }
    }

    public float              updateDuration       = 0f;
    public Vector2            durationRange        = Vector2.zero;
    public AnimationCurve     alphaCurve;
    public Sprite[] sprites = null; 

    // Precalculated references
    Transform[] objects   = null;
    StarElement[] elements = null;

    // Use this for initialization
    void Awake () {
        objects = new Transform[transform.childCount];
        elements = new StarElement[objects.Length];

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i] = transform.GetChild(i);

            // Places each star at random inside a box of about 7.6 by 7 local units, all at z -65.
            objects[i].localPosition = new Vector3(Random.Range(-3.8f, 3.8f), Random.Range(-3.5f, 3.5f), -65f);
            // The integer overload of Random.Range excludes its upper bound, so rotations are
            // whole degrees from 0 to 359.
            objects[i].rotation = Quaternion.Euler(new Vector3(0f, 0f, Random.Range(0, 360)));
            objects[i].localScale = Vector3.one * Random.Range(0.025f, 0.2f);

            SpriteRenderer spriteRenderer = objects[i].GetComponent<SpriteRenderer>();

            spriteRenderer.enabled = true;

            // Gives a value from 0 to 4, so the stars start at different points of the frame
            // sequence.
            int state = Random.Range(0, 5);

            elements[i] = new StarElement();
            elements[i].state = state;
            elements[i].duration = Random.Range(durationRange.x, durationRange.y);
            elements[i].spriteRenderer = spriteRenderer;
            elements[i].spriteDuration = updateDuration;

            // The starting sprite uses the same step-to-sprite mapping as UpdateElement.
            switch (state)
            {
                case 0:
                    spriteRenderer.sprite = sprites[state];
                    break;

                case 1:
                    spriteRenderer.sprite = sprites[state];
                    break;

                case 2:
                    spriteRenderer.sprite = sprites[state];
                    break;

                case 3:
                    spriteRenderer.sprite = sprites[1];
                    break;

                case 4:
                    spriteRenderer.sprite = sprites[0];
                    break;

                default:
                    break;
            }

            elements[i].TimeCounter = 0;
        }
	}

	// Update is called once per frame
	void Update () {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].UpdateElement(durationRange, alphaCurve, sprites);
        }
	}

}
