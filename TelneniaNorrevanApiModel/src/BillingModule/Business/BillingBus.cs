using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.BillingModule.Entities;
using Telnenia.Norrevan.Api.Model.ClientModule.Business;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.ToolsModule;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using Npgsql;

namespace Telnenia.Norrevan.Api.Model.BillingModule.Business
{
	public class BillingBus : BaseBus
	{
		// 11 reais para novos usuários
		// 3 reais para novas feições nos mapas
		// 2 reais para novos cenários (mapas)
		// 2 reais para mais um gigabyte de armazenamento
		private const double COST_PER_USER = 11.0;
		private const double COST_PER_FEATURE = 3.0;
		private const double COST_PER_SCENARIO = 2.0;
		private const double COST_PER_STORAGE_GIGA = 2.0;
		private readonly DataModule.SystemRepository _systemRepository  = new DataModule.SystemRepository();

		public Billing GetSubscriptionByToken(string token)
		{
			// Only active billings match, so the token of a deactivated billing resolves to null.
			var result = _systemRepository.List<Billing>().FirstOrDefault(x => x.Token == token && x.Active);
			return result;
		}
		

		public Billing GetCurrentSubscription()
		{
			var client = GetCurrentUser().Client.Id;
			return GetClientSubscription(client);
		}

		/// <summary>
		/// Returns null when the client has no active billing.
		/// </summary>
		private Billing GetClientSubscription(int clientId)
		{
			// O sistema atualmente não tem como limitar de forma efetiva 
			// o acesso a um cliente que está com o plano vencido, por isso 
			// será considerados todos os planos, o primeiro que estiver 
			// habilitado (Active = true) será considerado o plano atual.
			var result = _systemRepository.List<Billing>().FirstOrDefault(x => x.Client.Id == clientId && x.Active);
			return result;
		}

		private void ValidateNVPErrors(NVPCodec decoder)
		{
			// PayPal returns errors as indexed fields L_ERRORCODE0, L_ERRORCODE1 and so on. At
			// most ten are read, and the loop stops at the first missing code.
			for (var i = 0; i < 10; i++)
			{
				if (string.IsNullOrEmpty(decoder["L_ERRORCODE" + i]))
				{
					break;
				}
				Validation.Add(decoder["L_LONGMESSAGE" + i]);
			}
			Validation.EndIfInvalid();
		}

		/// <summary>
		/// Alow a customer to finish the purchase
		/// </summary>
		public void ConfirmCurrentSubscription()
		{
			var billing = GetCurrentSubscription();
			ConfirmSubscription(billing);
		}

		
		/// <summary>
		/// Alow a customer to finish the purchase
		/// </summary>
		/// <param name="token"></param>
		public void ConfirmSubscriptionByToken(string token)
		{
			var billing = GetSubscriptionByToken(token);
			ConfirmSubscription(billing);
		}


		/// <summary>
		/// Alow a customer to finish the purchase
		/// </summary>
		/// <param name="billing"></param>
		/// <returns></returns>
		private bool ConfirmSubscription(Billing billing)
		{
			if (billing == null)
			{
				Validation.Add("GC_SUBSCRIPTION_NOT_FOUND");
				Validation.EndIfInvalid();
			}
			// A billing that is inactive or already bound to a PayPal profile cannot be confirmed
			// again.
			if ((!billing.Active) || (billing.BillingId != null))
			{
				Validation.Add("GC_INVALID_SUBSCRIPTION");
				Validation.EndIfInvalid();
			}

			var paypal = new PayPalBus();
			NVPCodec decoder = null;
			// A failed checkout lookup marks the billing as expired and inactive.
			var status = paypal.GetCheckoutDetails(billing.Token, out decoder);
			if (!status)
			{
				billing.Active = false;
				billing.Status = "Expired";
				return false;
			}
			var accepted = decoder["BILLINGAGREEMENTACCEPTEDSTATUS"];
			// The buyer has not accepted the agreement yet. The billing stays active and
			// unconfirmed, so a later call can retry.
			if (accepted != "1")
			{
				return false;
			}
			
			// PayPal's UTC timestamp is parsed with the sortable "s" pattern once the trailing Z
			// is dropped, then moved 30 minutes ahead. For example, 10:00 becomes 10:30.
			var timeStamp = DateTime.ParseExact(decoder["TIMESTAMP"].Replace("Z", ""), "s", CultureInfo.InvariantCulture).AddMinutes(30);

			// A trial client, or one whose paid time ends before the PayPal time plus 30 minutes,
			// starts billing at that moment. Otherwise billing starts when the current paid period
			// ends, so no paid days are lost.
			var expire = billing.Client.Plan == "trial" || billing.Client.Expires < timeStamp ? timeStamp : billing.Client.Expires;
			
			// Atualizado para um dos planos pagos
			if (billing.Client.Plan != billing.Plan && 
				billing.Client.Plan == "trial")
			{
				billing.Client.Expires = expire;
				billing.Client.Plan = billing.Plan;
				billing.Client.UsersMax = billing.Users;
				billing.Client.FeaturesMax = billing.Features;
				billing.Client.MapsMax = billing.Scenarios;
				// Storage is in gigabytes and UploadMax in bytes, so 2 GB becomes 2 × 1024³ =
				// 2147483648.
				billing.Client.UploadMax = billing.Storage * 1024 * 1024 * 1024;
			}
			billing.Accepted = true;
			billing.Status = "Confirmed";

			status = paypal.CreateRecurringPaymentsProfile(
				billing.Token,
				expire,
				billing.BillingDescription,
				billing.BillingPeriod,
				billing.BillingFrequency,
				billing.BillingValue,
				out decoder);
			if (!status)
			{
				ValidateNVPErrors(decoder);
			}
			billing.BillingStartDate = expire;
			// With the profile id stored, later confirmations fail the check above and status
			// requests go to the profile.
			billing.BillingId = decoder["PROFILEID"];
			return true;
		}

		public void CancelClientSubscription(int id)
		{
			var user = GetCurrentUser();
			// Only sysman users may cancel another client's subscription.
			if (user.Role != "sysman")
			{
				Validation.Add("GC_USER_NOT_AUTHORIZED");
				Validation.EndIfInvalid();
			}
			var billing = GetClientSubscription(id);
			CancelSubscription(billing, "");
		}


		public void CancelCurrentSubscription()
		{
			var user = GetCurrentUser();
			// Only client admins may cancel their own subscription; CreateSubscriptionAgreement
			// goes through this check too.
			if (user.Role != "admin")
			{
				Validation.Add("GC_USER_NOT_AUTHORIZED");
				Validation.EndIfInvalid();
			}
			var billing = GetCurrentSubscription();
			CancelSubscription(billing, user.Login);
		}
		private void CancelSubscription(Billing billing, string executor)
		{
			if (billing == null)
			{
				return;
			}
			// PayPal is contacted only for billings bound to a profile, and a profile is canceled
			// only while its status is Active.
			if (billing.BillingId != null)
			{
				var paypal = new PayPalBus();
				NVPCodec decoder = null;

				var status = paypal.GetRecurringPaymentsProfileDetails(billing.BillingId, out decoder);
				if (!status) // Profile not found, already canceled?
				{
					ValidateNVPErrors(decoder);
				}

				if (decoder["STATUS"] == "Active")
				{
					// An empty executor marks a cancellation by staff. Otherwise the admin's login
					// goes into the PayPal note.
					if (executor != "")
					{
						status = paypal.CancelRecurringPaymentsProfile(billing.BillingId,
							"Cancelado a pedido do administrador \"" + executor + "\"", out decoder);
					}
					else
					{
						status = paypal.CancelRecurringPaymentsProfile(billing.BillingId,
							"Cancelado a pedido da equipe Norrevan", out decoder);
					}
					if (!status)
					{
						ValidateNVPErrors(decoder);
					}
				}
			}
			// The local billing is deactivated even when the profile was no longer Active at
			// PayPal.
			billing.Active = false;
			billing.Status = "Canceled by User";
		}


		/// <summary>
		/// Cancel all payments and the agreement for the plan
		/// </summary>
		/// <param name="token"></param>
		public void CancelSubscriptionByToken(string token)
		{
			var billing = GetSubscriptionByToken(token);
			if (billing == null)
			{
				return;
			}
			// A billing already bound to a profile is left untouched here; it has to go through
			// CancelSubscription.
			if (billing.BillingId != null)
			{
				return;
			}
			billing.Active = false;
			billing.Status = "Canceled by Token";
		}

		/// <summary>
		/// Returns an empty string when there is nothing to approve: no billing, a bound profile,
		/// or a confirmation that succeeded or threw. Otherwise it returns the PayPal approval URL
		/// for the stored token.
		/// </summary>
		public string GetPayPalConfirmUrl()
		{
			var user = GetCurrentUser();
			var billing = GetClientSubscription(user.Client.Id);
			if (billing == null)
			{
				return ""; 
			}
			var active = billing.BillingId;

			if (active != null)
			{
				return ""; 
			}

			try
			{
				var result = ConfirmSubscription(billing);
				if (result)
				{
					return "";
				}
			} 
			catch
			{
				return "";
			}
			var paypal = new PayPalBus();
			var paypalUrl = paypal.GeneratePayPalConfirmURL(billing.Token);

			return paypalUrl;
		}

		/// <summary>
		/// Monthly cost in reais. Example: 2 users, 10 features, 3 scenarios and 5 GB give 22 + 30
		/// + 6 + 10 = 68.
		/// </summary>
		internal static double CalculateCost(int users, int features, int scenarios, long storage)
		{
			var result = (users * COST_PER_USER) +
			             (features * COST_PER_FEATURE) +
			             (scenarios * COST_PER_SCENARIO) +
			             (storage * COST_PER_STORAGE_GIGA);
			return result;
		}

		public string CreateSubscriptionAgreement(int users, int features, int scenarios, long storage, string returnUrl, string cancelUrl)
		{
			var user = GetCurrentUser();
			if (user.Role != "admin")
			{
				Validation.Add("GC_USER_NOT_AUTHORIZED");
				Validation.EndIfInvalid();
			}
			// Corporate clients cannot subscribe here, and the requested limits must pass the
			// client eligibility check.
			if ((user.Client.Plan == "corporate") || (!ClientBus.IsEligible(user.Client, users, features, scenarios, storage)))
			{
				Validation.Add("GC_INVALID_PLAN");
				Validation.EndIfInvalid();
			}
			// Garantir a assinatura corrente está cancelada
			CancelCurrentSubscription();

			var paypal = new PayPalBus();
			// Only the user count gets singular and plural forms in the plan name.
			var planName = "Norrevan - Assinatura Mensal contendo " + 
				(users > 1 ? users + " Usuários" : "1 Usuário") + ", " +
				features + " Feições, " + scenarios + " Cenários e " +
				storage + " GB";
			var cost = CalculateCost(users, features, scenarios, storage);
			NVPCodec decoder = null;
			var result = paypal.SetExpressCheckoutForRecurringPayment(cost, planName, returnUrl, cancelUrl, out decoder);
			if (!result)
			{
				ValidateNVPErrors(decoder);
			}
			var token = decoder["TOKEN"];

			var paypalUrl = paypal.GeneratePayPalConfirmURL(token);

			// PayPal bills every 30 days (period Day, frequency 30) at the cost computed above.
			// The billing keeps PayPal's token so it can be found on return.
			var billing = new Billing
			{
				Client = user.Client,
				Created = DateTime.Now,
				Plan = "subscription",
				Users = users,
				Features = features,
				Scenarios = scenarios,
				Storage = storage,
				Status = "Created",
				Token = token,
				Accepted = false,
				Active = true,
				BillingPeriod = "Day",
				BillingFrequency = 30, // Todo mês é diferente; por isso trabalhamos com período de 30 dias (ajustaremos 1 vez ao mês)
				BillingValue = cost,
				BillingDescription = planName
			};
			_systemRepository.Save(billing);
			return paypalUrl;
		}

		public BillingStatusDTO RequestBillingStatus()
		{
			// Extrair o cliente atual da session
			var user = GetCurrentUser();
			var subscription = GetClientSubscription(user.Client.Id);
			if (subscription != null)
			{
				return RequestBillingStatus(subscription);
			}
			return CreateInactiveBillingStatusDTO(user.Client);
		}

		public BillingStatusDTO RequestBillingStatus(int clientId)
		{
			var subscription = GetClientSubscription(clientId);
			if (subscription != null)
			{
				return RequestBillingStatus(subscription);
			}

			// Não há subscription
			var client = _systemRepository.Get<Client>(clientId);
			// A client with no active billing is read directly so its own limits can be reported.
			return CreateInactiveBillingStatusDTO(client);
		}

		private BillingStatusDTO CreateInactiveBillingStatusDTO(Client client)
		{
			// UploadMax in bytes becomes whole gigabytes, rounded up. For example, 1610612736
			// bytes is 1.5 GB and shows as 2.
			var result = new BillingStatusDTO
			{
				ClientId = client.Id,
				ExpireDate = client.Expires,
				CurrentPlan = client.Plan,
				CurrentUsers = client.UsersMax,
				CurrentFeatures = client.FeaturesMax,
				CurrentScenarios = client.MapsMax,
				CurrentStorage = (long)Math.Ceiling(client.UploadMax / 1024 / 1024 / 1024.0), // GigaByte
				Active = false,
				RequestedPlan = client.Plan,
				RequestedUsers = client.UsersMax,
				RequestedFeatures = client.FeaturesMax,
				RequestedScenarios = client.MapsMax,
				RequestedStorage = (long)Math.Ceiling(client.UploadMax / 1024 / 1024 / 1024.0), // GigaByte
				BillingValue = 0.0,
				AgreementAccepted = false,
				ProfileCreated = false,
				NextBillingDate = null,
				DebtAmount = 0.0,
				DebtBillingDate = null,
				DebtBillingFails = 0
			};
			return result;
		}

		private BillingStatusDTO RequestBillingStatus(Billing billing)
		{
			// Starts from the client-only view. The requested and billing fields are filled in
			// below from the billing record.
			var result = CreateInactiveBillingStatusDTO(billing.Client);

			// Caso o registro Billing ainda esteja com o Accepted==false
			// ou BillingId==null, tentará concluir a operação
			if (billing.BillingId == null)
			{
				// A billing without a profile is first run through confirmation. If that throws,
				// only the client's own limits are returned.
				try
				{
					var confirmed = ConfirmSubscription(billing);
					// Se não concluir os dados serão preenchidos de qualquer forma abaixo
					if (!confirmed)
					{
						result.Active = billing.Active;
						result.RequestedPlan = billing.Plan;
						result.RequestedUsers = billing.Users;
						result.RequestedFeatures = billing.Features;
						result.RequestedScenarios = billing.Scenarios;
						result.RequestedStorage = billing.Storage;
						result.BillingValue = billing.BillingValue;
						result.AgreementAccepted = billing.Accepted;
						result.ProfileCreated = billing.BillingId != null;

						return result;
					}
				}
				catch
				{
					return result;
				}
			}

			result.Active = billing.Active;
			result.RequestedPlan = billing.Plan;
			result.RequestedUsers = billing.Users;
			result.RequestedFeatures = billing.Features;
			result.RequestedScenarios = billing.Scenarios;
			result.RequestedStorage = billing.Storage;
			result.BillingValue = billing.BillingValue;
			result.AgreementAccepted = billing.Accepted;
			result.ProfileCreated = billing.BillingId != null;
			result.NextBillingDate = billing.NextBillingDate;
			result.DebtAmount = billing.DebtAmount;
			result.DebtBillingDate = billing.DebtBillingDate;
			result.DebtBillingFails = billing.DebtBillingFails;

			var paypal = new PayPalBus();
			NVPCodec decoder = null;
			var success = paypal.GetRecurringPaymentsProfileDetails(billing.BillingId, out decoder);

			// The stored values are returned unchanged when the profile cannot be read.
			if (!success) // Falha de comunicação com o PayPal, tentaremos da próxima vez que for requisitado
			{
				return result;
			}

			// informar os detalhes do processo de cobrança ('Active', 'Suspeding', 'Canceled')
			if (decoder["STATUS"] != "Active")
			{
				billing.Active = false;
				billing.Status = "Canceled by PayPal Interface";
				result.Active = false;
			}
			else
			{
				var outstanding = Convert.ToDouble(decoder["OUTSTANDINGBALANCE"]);
				billing.DebtAmount = outstanding;
				result.DebtAmount = billing.DebtAmount;

				var timeStamp = DateTime.ParseExact(decoder["TIMESTAMP"].Replace("Z", ""), "s", CultureInfo.InvariantCulture);
				var nextBilling = DateTime.ParseExact(decoder["NEXTBILLINGDATE"].Replace("Z", ""), "s", CultureInfo.InvariantCulture);
				// On the first status request NextBillingDate is still null, so the default date
				// pushes diffDays far past 30 and the suspension branch cannot run.
				var currBilling = billing.NextBillingDate ?? default(DateTime); // Primeira fatura
				billing.NextBillingDate = nextBilling; 
				result.NextBillingDate = nextBilling;

				var numCycCompleted = Convert.ToInt32(decoder["NUMCYCLESCOMPLETED"]);
				var currentDate = DateTime.Today;

				// Whole days since the previously stored billing date, truncated. Example: stored
				// day 1, today day 8 gives 7, which is inside the 6-to-29 window, so the
				// subscription is canceled.
				var diffDays = (int)(currentDate - currBilling).TotalDays;
				// Deve suspender a conta caso a próxima cobrança esteja atrasada em 5 dias e a última cobrança
				// tenha o dia 30 completo, caso contrário, o Norrevan tentará fazer cobranças mensais
				if ((diffDays > 5) && (diffDays < 30))
				{
					CancelSubscription(billing, "");
					result = CreateInactiveBillingStatusDTO(billing.Client);
				}
				else if (outstanding == 0.0)
				{
					billing.DebtBillingDate = null;
					billing.DebtBillingFails = 0;
					result.DebtBillingDate = billing.DebtBillingDate;
					result.DebtBillingFails = billing.DebtBillingFails;

					// Expiry moves forward and a payment is recorded once per cycle, because after
					// the move Expires is no longer before nextBilling.
					if ((billing.Client.Expires.Date < nextBilling.Date) && (numCycCompleted > 0))
					{
						billing.Client.Expires = nextBilling;
						result.ExpireDate = nextBilling;

						// Se houve pagamento, adicionar..
						AddPaymentToHistory(currBilling, nextBilling, billing.Client.Id, billing.BillingId,
							billing.Plan, billing.BillingValue);
					}
					// Pago antecipadamente, não fez nada além de pagar antecipadamente. Solução Hackeada porque o IPN do paypal 
					// demora a ser notificado.
					else 
					{
						// No payment is registered yet, but PayPal's clock is more than 24 hours
						// past the next billing date. One billing value is reported as debt, in
						// the result only; nothing is stored on the billing.
						if ((timeStamp - nextBilling).TotalHours > 24)
						{
							result.DebtAmount = billing.BillingValue;
							result.DebtBillingDate = currentDate;
							result.DebtBillingFails = 1;
						}
					}
				}
				// Se a fatura está em débito, tentaremos enviar a cobrança para o paypal para regularizar a situação do cliente.
				// Caso a cobrança falhe apenas tentaremos novamente no dia seguinte.
				else
				{
					// The attempt counter and date are stored only after PayPal accepts the
					// charge. A failed attempt leaves them unchanged, so the next request tries
					// again.
					var fails = billing.DebtBillingFails + 1;
					decoder = null;
					success = paypal.BillOutstandingAmount(billing.BillingId, billing.DebtAmount,
						"Reemissão de Cobrança - Tentativa " + fails, out decoder);
					if (!success)
					{
						return result;
					}
					billing.DebtBillingDate = currentDate;
					billing.DebtBillingFails = fails;
					result.DebtBillingDate = billing.DebtBillingDate;
					result.DebtBillingFails = billing.DebtBillingFails;
				}
			}

			return result;
		}

		public void AddPaymentToHistory(DateTime lastBilling, DateTime nextBilling, int clientId, string billingId, string plan, double billingValue)
		{
			var payment = new Payment
			{
				ClientId = clientId,
				BillingId = billingId,
				Plan = plan,
				Value = billingValue,
				CreateDate = DateTime.Today,
				StartDate = lastBilling,
				ExpireDate = nextBilling
			};
			_systemRepository.Save(payment);
		}
		
		/// <summary>
		/// Returns the profile fields as key/value rows, then separator rows, then the fields
		/// returned by charging the profile's AMT value.
		/// </summary>
		public List<List<string>> BillOutstandingAmount(string profileId)
		{
			var results = new List<List<string>>();
			var paypal = new PayPalBus();
			NVPCodec decoder = null;
			var success = paypal.GetRecurringPaymentsProfileDetails(profileId, out decoder);
			results.Add(new List<string>() { "[[ GetRecurringPaymentsProfileDetails ]]", success.ToString() });
			if (decoder != null)
			{
				var keys = decoder.AllKeys;
				foreach (var key in keys)
				{
					results.Add(new List<string>() { key, decoder[key] });
				}
			}
			results.Add(new List<string>() { " ", " " });
			results.Add(new List<string>() { " ", " " });
			results.Add(new List<string>() { "-----------------------", "-----------------------" });
			results.Add(new List<string>() { " ", " " });
			results.Add(new List<string>() { " ", " " });

			// No charge is attempted when the profile cannot be read.
			if (!success)
			{
				return results;
			}
			success = paypal.BillOutstandingAmount(profileId, Convert.ToDouble(decoder["AMT"]), 
				"Tentativa nova " + DateTime.Now, out decoder);
			if (decoder != null)
			{
				var keys = decoder.AllKeys;
				foreach (var key in keys)
				{
					results.Add(new List<string>() { key, decoder[key] });
				}
			}
			return results;
		}

		public List<List<string>> GetProfile(string profileId)
		{
			var results = new List<List<string>>();
			var paypal = new PayPalBus();
			NVPCodec decoder = null;
			var success = paypal.GetRecurringPaymentsProfileDetails(profileId, out decoder);
			// Rows are returned whatever the call result; a null decoder gives an empty list.
			if (decoder != null)
			{
				var keys = decoder.AllKeys;
				foreach (var key in keys)
				{
					results.Add(new List<string>() { key, decoder[key] });
				}
			}
			return results;
		}

		public List<List<string>> GetDetails(string token)
		{
			var results = new List<List<string>>();
			var paypal = new PayPalBus();
			NVPCodec decoder = null;
			var success = paypal.GetCheckoutDetails(token, out decoder);
			if (decoder != null)
			{
				var keys = decoder.AllKeys;
				foreach (var key in keys)
				{
					results.Add(new List<string>() { key, decoder[key] });
				}
			}
			return results;
		}

		public IEnumerable<List<string>> GetNewSubscriptions()
		{
			var result = new List<List<string>>();
			using (var databaseConnection = new NpgsqlConnection(BaseService.GetDatabaseString()))
			{
				databaseConnection.Open();

				var sqlString = new StringBuilder();
				sqlString.Append("SELECT ");
				sqlString.Append("(select count(*) from norrevan.clients where plan = 'corporate') AS corporate,");
				sqlString.Append("(select count(*) from norrevan.clients where plan = 'subscription') AS subscription,");
				sqlString.Append("(select count(*) from norrevan.clients where plan = 'trial') AS trials,");
				// Trials expiring today count as neither expired nor active, but they do count in
				// the inclusive 7-day window.
				sqlString.Append("(select count(*) from norrevan.clients where expires < current_date and plan = 'trial') as expired,");
				sqlString.Append("(select count(*) from norrevan.clients where expires > current_date and plan = 'trial') as active,");
				sqlString.Append("(select count(*) from norrevan.clients where current_date <= expires and expires <= current_date + 7 and plan = 'trial') as expiring_in_7days;");
				
				using (var databaseCommand = new NpgsqlCommand(sqlString.ToString(), databaseConnection))
				{
					using (var databaseReader = databaseCommand.ExecuteReader())
					{
						while (databaseReader.Read())
						{
							result.Add(new List<string>() { "CORPORATE", Convert.ToString(databaseReader["corporate"]) });
							result.Add(new List<string>() { "SUBSCRIPTION", Convert.ToString(databaseReader["subscription"]) });
							result.Add(new List<string>() { "TRIAL", Convert.ToString(databaseReader["trials"]) });
							result.Add(new List<string>() { "TRIAL ACTIVE", Convert.ToString(databaseReader["active"]) });
							result.Add(new List<string>() { "TRIAL EXPIRING IN 7 DAYS", Convert.ToString(databaseReader["expiring_in_7days"]) });
							result.Add(new List<string>() { "TRIAL EXPIRED", Convert.ToString(databaseReader["expired"]) });

							var trials = Convert.ToInt32(databaseReader["trials"]);
							var subscriptions = Convert.ToInt32(databaseReader["subscription"]);
							var timeLimit = DateTime.Today - new DateTime(2014, 05, 7);
							// Trial plus subscription accounts divided by the days since a fixed
							// start date, to two decimals. For example, 300 accounts over 1000
							// days give 0.3. Corporate clients are not counted.
							var newAccounts = Math.Round((trials + subscriptions) / (double)timeLimit.TotalDays, 2);
							result.Add(new List<string>() { "ACCOUNTS PER DAY", Convert.ToString(newAccounts) });
						}
					}
				}
			}
			return result;
		}
		
    }
}
