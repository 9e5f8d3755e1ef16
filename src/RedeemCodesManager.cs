using System.Collections;
using UnityEngine;

/// <summary>
/// The redeem-codes screen: asks for a code in the text-entry box and sends it to the web server,
/// then shows the server's answer.
/// </summary>
public static class RedeemCodesManager
{
	const int MAX_CODE_LENGTH = 16;

	public static void ShowUI()
	{
		UIInputBox.Toggle(true, OnInputChange, OnConfirm, null, MAX_CODE_LENGTH);
		UIInputBox.UpdateTitle(StringHelper.Localize("Redeem Code"), StringHelper.Localize("Enter your code"));
		UIInputBox.UpdateInput(string.Empty);
	}

	static void OnInputChange()
	{
		UIInputBox.ToggleConfirmButton(UIInputBox.inputValue.Length > 0);
	}

	static void OnConfirm()
	{
		ServerManager.Get("redeem?code=" + WWW.EscapeURL(UIInputBox.inputValue), OnRedeemComplete, OnRedeemFail);
	}

	/// <summary>
	/// The server's "message" says why the code was refused.
	/// </summary>
	static void OnRedeemComplete(Hashtable reply)
	{
		UIConfirm.Show(reply["message"] as string ?? "Invalid code.");
	}

	static void OnRedeemFail(string error)
	{
		UIConfirm.Show("Connection to server failed, please check your internet connection.");
	}
}
