using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Web.Configuration;
using Telnenia.Norrevan.Api.Model.ToolsModule;

namespace Telnenia.Norrevan.Api.Model.BillingModule.Business
{
	/// <summary>
	/// Calls of PayPal's NVP API at the endpoint and with the credentials of the settings PayPalEndpoint,
	/// PayPalUser, PayPalPassword and PayPalSignature; each returns whether ACK was a success.
	/// </summary>
	public class PayPalBus
	{
		/// <summary>
		/// Sent with every call by Call(); PayPal reads the fields by this version.
		/// </summary>
		private const string VERSION = "98.0";
		/// <summary>
		/// Every amount is charged in Brazilian reais.
		/// </summary>
		private const string CURRENCY = "BRL";

		/// <summary>
		/// Starts the express checkout; the TOKEN in decoder goes to GeneratePayPalConfirmURL.
		/// </summary>
		public bool SetExpressCheckoutForRecurringPayment(double amount, string description, string returnUrl, string cancelUrl, out NVPCodec decoder)
		{
			var encoder = new NVPCodec();
			encoder["METHOD"] = "SetExpressCheckout";
			encoder["PAYMENTREQUEST_0_AMT"] = FormatAmount(amount);
			encoder["PAYMENTREQUEST_0_CURRENCYCODE"] = CURRENCY;
			// RecurringPayments sets up a billing agreement; PayPal requires this description to
			// equal DESC when the profile is created.
			encoder["L_BILLINGTYPE0"] = "RecurringPayments";
			encoder["L_BILLINGAGREEMENTDESCRIPTION0"] = description;
			encoder["RETURNURL"] = returnUrl;
			encoder["CANCELURL"] = cancelUrl;
			return Call(encoder, out decoder);
		}

		public string GeneratePayPalConfirmURL(string token)
		{
			// The token is appended directly, so the PayPalConfirmUrl setting must end where the
			// token goes.
			return WebConfigurationManager.AppSettings["PayPalConfirmUrl"] + token;
		}

		public bool GetCheckoutDetails(string token, out NVPCodec decoder)
		{
			var encoder = new NVPCodec();
			encoder["METHOD"] = "GetExpressCheckoutDetails";
			encoder["TOKEN"] = token;
			return Call(encoder, out decoder);
		}

		public bool CreateRecurringPaymentsProfile(string token, DateTime start, string description, string billingPeriod, int billingFrequency, double amount, out NVPCodec decoder)
		{
			var encoder = new NVPCodec();
			encoder["METHOD"] = "CreateRecurringPaymentsProfile";
			encoder["TOKEN"] = token;
			// PayPal reads a trailing Z as UTC; "s" writes no zone, so start should already be
			// UTC.
			encoder["PROFILESTARTDATE"] = start.ToString("s", CultureInfo.InvariantCulture) + "Z";
			encoder["DESC"] = description;
			encoder["BILLINGPERIOD"] = billingPeriod;
			// Counts BILLINGPERIOD units per cycle: Month with 3 bills every three months.
			encoder["BILLINGFREQUENCY"] = billingFrequency.ToString(CultureInfo.InvariantCulture);
			encoder["AMT"] = FormatAmount(amount);
			encoder["CURRENCYCODE"] = CURRENCY;
			return Call(encoder, out decoder);
		}

		public bool GetRecurringPaymentsProfileDetails(string profileId, out NVPCodec decoder)
		{
			var encoder = new NVPCodec();
			encoder["METHOD"] = "GetRecurringPaymentsProfileDetails";
			encoder["PROFILEID"] = profileId;
			return Call(encoder, out decoder);
		}

		public bool CancelRecurringPaymentsProfile(string profileId, string note, out NVPCodec decoder)
		{
			var encoder = new NVPCodec();
			encoder["METHOD"] = "ManageRecurringPaymentsProfileStatus";
			encoder["PROFILEID"] = profileId;
			encoder["ACTION"] = "Cancel";
			encoder["NOTE"] = note;
			return Call(encoder, out decoder);
		}

		public bool BillOutstandingAmount(string profileId, double amount, string note, out NVPCodec decoder)
		{
			var encoder = new NVPCodec();
			encoder["METHOD"] = "BillOutstandingAmount";
			encoder["PROFILEID"] = profileId;
			encoder["AMT"] = FormatAmount(amount);
			encoder["NOTE"] = note;
			return Call(encoder, out decoder);
		}

		private static string FormatAmount(double amount)
		{
			// Two decimals and a dot whatever the server culture: 12.5 becomes "12.50".
			return amount.ToString("0.00", CultureInfo.InvariantCulture);
		}

		private static bool Call(NVPCodec encoder, out NVPCodec decoder)
		{
			// Credentials and version are added here, so callers never set them.
			encoder["USER"] = WebConfigurationManager.AppSettings["PayPalUser"];
			encoder["PWD"] = WebConfigurationManager.AppSettings["PayPalPassword"];
			encoder["SIGNATURE"] = WebConfigurationManager.AppSettings["PayPalSignature"];
			encoder["VERSION"] = VERSION;

			string response;
			// Created before the request so the out value is an empty codec when PayPal can't be
			// reached.
			decoder = new NVPCodec();
			try
			{
				using (var client = new WebClient())
				{
					client.Encoding = Encoding.UTF8;
					client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
					// Only WebException is caught below; other failures reach the caller.
					response = client.UploadString(WebConfigurationManager.AppSettings["PayPalEndpoint"], encoder.Encode());
				}
			}
			catch (WebException)
			{
				// PayPal out of reach: the caller keeps what it has stored and asks again next time.
				return false;
			}
			decoder.Decode(response);
			var ack = decoder["ACK"];
			// Any other ACK, including a missing one, gives false; the details stay in decoder.
			return ack == "Success" || ack == "SuccessWithWarning";
		}
	}
}
