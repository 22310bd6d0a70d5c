/*
 * Holds a Postrequests reference assigned in the inspector through SerializeField and exposes a
 * public ReRequest method.
 */
using UnityEngine;

public class RetryRequests : MonoBehaviour
{
    [SerializeField]
    private Postrequests m_postrequests;
    
    public void ReRequest() {
    }
}
