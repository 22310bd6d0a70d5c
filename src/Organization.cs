/*
 * Team data: monster IDs in slot order, plus each one's details keyed by ID.
 */
using System.Collections.Generic;
using LitJson;

public class Organization
{
  public List<string> otogami_list = new List<string>();
	public Dictionary<string, API_Detail> organization = new Dictionary<string, API_Detail>();
}
