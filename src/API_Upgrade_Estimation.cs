/*
 * Upgrade estimate reply: a result, a status block, and exp and money strings that default to "0".
 */
using UnityEngine;


public class API_Upgrade_Estimation {
    public int result;

    public API_Detail_info otogami_status;
    public string exp = "0";
    public string money = "0";

}
