/*
 * Hands its stored monster ID to the team selector when the button is clicked.
 */
using UnityEngine;

public class NodeID : MonoBehaviour {
 public string Node_id;
 public Select_organization _Select_organization;

 public void Onclick()
 {
  _Select_organization.set_organization(Node_id);
 }
}
