/*
 * Fixed Java class and method names, grouped per class: each fully qualified class name is
 * followed by the names of methods called on it, matching the className and methodName strings
 * that AndroidPlugin takes.
 */
using UnityEngine;

public static class AndroidPluginNames
{
	public static string SOUND_MANAGER = "com.veltano.android.SoundManager";
	public static string SOUND_MANAGER_PROCESS_COMMANDS = "ProcessCommands";
	public static string SOUND_MANAGER_INIT_OPTIONS = "InitOptions";

	public static string FYBER_MANAGER = "com.veltano.android.FyberManager";
	public static string FYBER_MANAGER_REQUEST = "RequestBrandEngageClient";
	public static string FYBER_MANAGER_SHOW_VIDEO = "ShowVideoAd";
	public static string FYBER_MANAGER_VIDEO_AVALAIBLE = "IsVideoAvailable";

	/// <summary>
	/// Values must match the Java side character for character, since classes and methods are found
	/// by name.
	/// </summary>
	public static string STORE_MANAGER = "com.veltano.android.StoreManger";
	public static string STORE_MANAGER_REQUEST_PRODUCTS = "RequestProducts";
	public static string STORE_MANAGER_IS_PRODUCT_AVAILIABLE = "IsProductAvailable";
	public static string STORE_MANAGER_GET_PRODUCT_JSON_WITH_ID = "GetProductJSONWithID";
	public static string STORE_MANAGER_PURCHASE_PRODUCT_WITH_ID = "PurchaseProductWithID";
	public static string STORE_MANAGER_FINISH_TRANSACTION_WITH_ID = "FinishTransactionWithID";
	public static string STORE_MANAGER_RESTORE_COMPLETED_TRANSACTIONS = "RestoreCompletedTransactions";
	public static string STORE_MANAGER_CAN_MAKE_PURCHASE = "CanMakePurchase";
}
