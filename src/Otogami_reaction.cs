/*
 * Makes a character answer taps or 20 idle seconds with a line and an animator mood. It judges how
 * fast the last five taps came, picks a mood key, then reveals a random line for that key from
 * Resources/Database/serif through a balloon fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UniRx;
using UniRx.Triggers;

public class Otogami_reaction : MonoBehaviour
{
    public Text Serif;
    public Image totosan;
    public Animator blink;
    public Image balloon;
    JsonData json;
    float time;
    /// <summary>
    /// These are the last five intervals in seconds. They start at 20, so the first taps do not
    /// look rapid.
    /// </summary>
    List<float> taps = new List<float>
    {
        20,
        20,
        20,
        20,
        20,
    };
    float sum;
    // A slow tap draws anew at each else-if and can miss them all; it then keeps the last mood, and
    // this one on the first tap (json[null] would throw).
    string key = "smile";

    // Start is called before the first frame update
    void Start()
    {
        var jsonFile = Resources.Load("Database/serif") as TextAsset;
        json = JsonMapper.ToObject(jsonFile.text);

        Onclick();

        this.UpdateAsObservable().Subscribe(x =>
        {
            time += Time.deltaTime;
        });


        // Onclick resets time to 0, so idling fires this once every 20 seconds.
        this.UpdateAsObservable().Where(_ => time > 20).Subscribe(x =>
        {
            Onclick();
        });

    }

    public void Onclick()
    {

        // This shifts every entry one place back while summing the four kept ones. With the new
        // time added, sum covers all five intervals.
        for(int i = taps.Count - 2; i >= 0; i--)
        {
            taps[i + 1] = taps[i];
            sum += taps[i];
        }
        taps[0] = time;
        sum += time;

        // Example: five taps 0.5 s apart give sum 2.5 and an average of 0.5, so the reply is angry
        // or confused at even odds.
        if(sum/5 < 1)
        {
            switch (Random.Range(0, 2))
            {
                case 0:
                    key = "angry";   
                    break;
                case 1:
                    key = "confuse";
                    break;

            }
        }
        else
        {
            // A roll of 0 means cute. Otherwise, cute takes 330 of 1000, laugh takes 340 of the
            // 670 left, and smile takes 329 of 330.
            switch (Random.Range(0, 1001))
            {
                case 0:
                    key = "cute";
                    break;
                default:
                    if (330 >= Random.Range(1, 1001))
                    {
                        key = "cute";
                    }
                    else if (670 >= Random.Range(331, 1001))
                    {
                        key = "laugh";
                    }
                    else if (1000 > Random.Range(671, 1001))
                    {
                        key = "smile";
                    }
                    else if (1000 == Random.Range(671, 1001))
                    {
                        key = "sirabe";
                    }
                    break;

            }

        }

        // The line index runs from 0 to Count - 1. The sum reset is needed because sum is built
        // with +=.
        StartCoroutine(show_serif(json[key][Random.Range(0, json[key].Count)].ToString(),key));
        time = 0;
        sum = 0;
    }

    IEnumerator show_serif(string serif,string key)
    {
        balloon.fillAmount = 0;
        Serif.text = string.Empty;
        // The animator is expected to have a state named after each key.
        blink.CrossFade(key, 0.0f, 0, 0f);
        for (int i = 0; i < 10; i++)
        {
            // Ten frames of 0.1 fill the balloon before the text appears.
            balloon.fillAmount += 0.1f;
            yield return 0;
        }
        Serif.text = serif;
    }
}
