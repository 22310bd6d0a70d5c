/*
 * Data shapes that LitJson fills from the album reply: an integer result and a list of entries.
 */
using System.Collections.Generic;

public class API_Album {
	public int result;
	public List<API_Album_info> otogami_list;
}

public class API_Album_info {
	public string monster_number;
	public string monster_name;
	public string register;
	public string flavor;
}
