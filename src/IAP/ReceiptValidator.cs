using System;
using LitJson;
using RSG;
using TabTale.CityGirl;
using UnityEngine;

namespace TabTale.IAP
{
	/// <summary>
	/// Sends the receipt with a fresh nonce to the receipt validation server. A receipt counts as
	/// valid only when the server answers verified, with no error, and echoes the same nonce.
	/// </summary>
	public class ReceiptValidator : IReceiptValidator
	{
		[Inject]
		public DAL dal { get; set; }

		private ConnectionHandler _connectionHandler;

		[PostConstruct]
		public void Init()
		{
			_connectionHandler = new ConnectionHandler();
			_connectionHandler.Init(dal, GameApplication.Instance.CoroutineFactory);
		}

		public IPromise<bool> Validate(InAppPurchasableItem item)
		{
			var promise = new Promise<bool>();

			// A purchase without a receipt has nothing to show for it.
			if (string.IsNullOrEmpty(item.receipt))
			{
				promise.Resolve(false);
				return promise;
			}

			var request = new ReceiptValidationData
			{
				receipt = item.receipt,
				platform = Application.platform == RuntimePlatform.IPhonePlayer ? "AppleAppStore" : "GooglePlay",
				iapBundleId = item.id,
				appBundleId = Application.identifier,
				nonce = Guid.NewGuid().ToString("N")
			};

			GameApplication.Instance.CoroutineFactory.StartCoroutine(() =>
				_connectionHandler.SendRequest(ConnectionHandler.RequestType.ReceiptValidation, (result, response) =>
				{
					if (result != ConnectionHandler.RequestResult.Ok)
					{
						promise.Reject(new Exception("receipt validation request failed: " + result));
						return;
					}

					ReceiptValidationResponse answer;
					try
					{
						answer = JsonMapper.ToObject<ReceiptValidationResponse>(response);
					}
					catch (Exception e)
					{
						promise.Reject(new Exception("receipt validation response unreadable: " + e.Message));
						return;
					}

					promise.Resolve(answer != null && string.IsNullOrEmpty(answer.error) && answer.verified && answer.nonce == request.nonce);
				}, JsonMapper.ToJson(request)));

			return promise;
		}
	}
}
