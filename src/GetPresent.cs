/*
 * Holds a present ID on the Get button, which PresentNode reads on click.
 */
using UnityEngine;

public class GetPresent : MonoBehaviour
{
    public string ID;
}
