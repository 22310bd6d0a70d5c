/*
 * Credits purchased currency after the server accepts a store receipt. PurchaseSuccesss keeps the
 * product and calls prePostPurchase, which starts RequestUpdate_otodama. That coroutine sends the
 * receipt base64-encoded as form field "receipt" through m_PostRequests. On a non-null JSON reply
 * it adds purchase_num to user_data.stone and shows a message. setNum must be called with the
 * bought amount before the reply arrives, since purchase_num is read only at that point.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Purchasing;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class StoreController:MonoBehaviour {
    /// <summary>
    /// アイテム消費通知メッセージ
    /// /// </summary>
    public Text info;
    public GameObject infoView;
    /// <summary>
    /// Amount credited per verified purchase, set by setNum.
    /// </summary>
    private int purchase_num;
    private Product temp;
    private string url = "https://game.example/user/purchase/verify_receipt";
    [SerializeField]
    Postrequests m_PostRequests;
    [SerializeField]
    private User_DATA user_data;
    [SerializeField]
    private LoadingAnimation m_loadingAnimation;
    [SerializeField]
    private SelectPost m_selectPost;
    
    void Start(){
    	m_loadingAnimation.FadeOut();
    }
    
    public void PurchaseSuccesss(Product product){
		Debug.Log("definition:" + product.definition.storeSpecificId);
		Debug.Log("availableToPurchase:" + product.availableToPurchase);
		Debug.Log("receipt:" + product.receipt);
		Debug.Log("transactionID:" + product.transactionID);
		Debug.Log("localizedPrice:" + product.metadata.localizedPrice);
		Debug.Log("isoCurrencyCode:" + product.metadata.isoCurrencyCode);
		Debug.Log("localizedDescription:" + product.metadata.localizedDescription);
		Debug.Log("localizedPriceString:" + product.metadata.localizedPriceString);
		Debug.Log("localizedTitle:" + product.metadata.localizedTitle);
		temp = product;
		prePostPurchase();
    }
    public void PurchaseFailed(Product product, PurchaseFailureReason reason){
		Debug.Log(reason);
    }
    
    IEnumerator RequestUpdate_otodama(Product product){
		string receipt = product.receipt;
		Debug.Log("生レシート :\n" + receipt);
		// base64エンコード UTF8の文字列→エンコード済みの文字列
		byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes (receipt);
		Debug.Log("Encoding.UTF8.GetBytes :\n" + bytesToEncode);
		string encodedRecept = System.Convert.ToBase64String (bytesToEncode);
		Debug.Log("encodedRecept = Convert.ToBase64String :\n" + encodedRecept);
		WWWForm form = new WWWForm ();
		form.AddField ("receipt", encodedRecept);
		byte[] rawData = form.data;
		System.Collections.IEnumerator post_coroutine = m_PostRequests.Post(rawData, url);
		Coroutine coroutine = StartCoroutine(post_coroutine);
		yield return coroutine;
		try{
			// The Post coroutine's last yielded value is taken as its reply. A null reply ends
			// here without credit; a value of another type throws and is swallowed by the catch
			// below.
			JsonData json = (JsonData)post_coroutine.Current;
			if(json == null){
				yield break;
			}
			user_data.stone += purchase_num;
			info.text = "オトダマを購入しました";
			infoView.SetActive(true);
		}catch{
		}
    }
    public void prePostPurchase(){
    	m_selectPost.last_post = 14;
    	StartCoroutine(RequestUpdate_otodama(temp));
    }
    
    public void setNum(int num){
    	purchase_num = num;
    }
}
