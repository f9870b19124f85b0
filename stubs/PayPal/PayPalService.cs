// Stand-in of PayPal's NVP API (a billing service), which the tests start: an HTTP listener on
// 127.0.0.1 that answers the calls PayPalBus makes from its own state in memory. It answers unpaid:
// an agreement is not accepted, no cycle is paid and no balance is owed until the test itself calls
// AcceptAgreement, PayCycle or OweBalance.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace PayPal.Stub
{
    public sealed class PayPalService : IDisposable
    {
        private class Profile
        {
            public string Status = "Active";
            public string Amount;
            public int Frequency;
            public DateTime NextBillingDate;
            public int CyclesCompleted;
            public double Outstanding;
            public int Bills;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, bool> _agreements = new Dictionary<string, bool>();
        private readonly Dictionary<string, Profile> _profiles = new Dictionary<string, Profile>();

        public PayPalService(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void AcceptAgreement(string token)
        {
            lock (this)
            {
                _agreements[token] = true;
            }
        }

        /// <summary>
        /// One cycle paid: the next billing date moves one period (BILLINGFREQUENCY days) on.
        /// </summary>
        public void PayCycle(string profileId)
        {
            lock (this)
            {
                var profile = _profiles[profileId];
                profile.CyclesCompleted++;
                profile.NextBillingDate = profile.NextBillingDate.AddDays(profile.Frequency);
            }
        }

        public void OweBalance(string profileId, double amount)
        {
            lock (this)
            {
                _profiles[profileId].Outstanding = amount;
            }
        }

        /// <summary>
        /// How many BillOutstandingAmount calls the profile received; the balance stays owed.
        /// </summary>
        public int Bills(string profileId)
        {
            lock (this)
            {
                return _profiles[profileId].Bills;
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                NameValueCollection answer;
                lock (this)
                {
                    answer = Answer(HttpUtility.ParseQueryString(body));
                }
                answer["TIMESTAMP"] = Format(DateTime.UtcNow);
                var text = new StringBuilder();
                foreach (string name in answer.AllKeys)
                {
                    text.Append(text.Length > 0 ? "&" : "").Append(name).Append('=').Append(HttpUtility.UrlEncode(answer[name]));
                }
                var bytes = Encoding.UTF8.GetBytes(text.ToString());
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// USER, PWD, SIGNATURE and VERSION are never checked here, whereas PayPal's NVP API
        /// refuses calls that lack valid API credentials.
        /// </summary>
        private NameValueCollection Answer(NameValueCollection request)
        {
            var token = request["TOKEN"] ?? "";
            var profileId = request["PROFILEID"] ?? "";
            Profile profile;
            _profiles.TryGetValue(profileId, out profile);
            switch (request["METHOD"])
            {
                case "SetExpressCheckout":
                    token = "EC-" + Guid.NewGuid().ToString("N").Substring(0, 17).ToUpper();
                    _agreements[token] = false;
                    return Success("TOKEN", token);

                case "GetExpressCheckoutDetails":
                    if (!_agreements.ContainsKey(token))
                        return Failure("10410", "Invalid token.");
                    var result = Success("TOKEN", token);
                    result["BILLINGAGREEMENTACCEPTEDSTATUS"] = _agreements[token] ? "1" : "0";
                    return result;

                case "CreateRecurringPaymentsProfile":
                    if (!_agreements.ContainsKey(token) || !_agreements[token])
                        return Failure("11581", "The buyer has not accepted the billing agreement.");
                    profileId = "I-" + Guid.NewGuid().ToString("N").Substring(0, 12).ToUpper();
                    _profiles[profileId] = new Profile
                    {
                        Amount = request["AMT"],
                        Frequency = int.Parse(request["BILLINGFREQUENCY"], CultureInfo.InvariantCulture),
                        NextBillingDate = Parse(request["PROFILESTARTDATE"])
                    };
                    result = Success("PROFILEID", profileId);
                    result["PROFILESTATUS"] = "ActiveProfile";
                    return result;

                case "GetRecurringPaymentsProfileDetails":
                    if (profile == null)
                        return Failure("11552", "The profile ID is invalid.");
                    result = Success("PROFILEID", profileId);
                    result["STATUS"] = profile.Status;
                    result["AMT"] = profile.Amount;
                    result["NEXTBILLINGDATE"] = Format(profile.NextBillingDate);
                    result["NUMCYCLESCOMPLETED"] = profile.CyclesCompleted.ToString(CultureInfo.InvariantCulture);
                    result["OUTSTANDINGBALANCE"] = profile.Outstanding.ToString("0.00", CultureInfo.InvariantCulture);
                    return result;

                case "ManageRecurringPaymentsProfileStatus":
                    if (profile == null || profile.Status != "Active" || request["ACTION"] != "Cancel")
                        return Failure("11556", "Invalid profile status for cancel action.");
                    profile.Status = "Cancelled";
                    return Success("PROFILEID", profileId);

                case "BillOutstandingAmount":
                    if (profile == null || profile.Outstanding <= 0)
                        return Failure("11556", "There is no outstanding balance.");
                    profile.Bills++;
                    result = Success("PROFILEID", profileId);
                    result["AMT"] = request["AMT"];
                    return result;
            }
            return Failure("81002", "Method specified is not supported.");
        }

        private static NameValueCollection Success(string name, string value)
        {
            return new NameValueCollection { { "ACK", "Success" }, { name, value } };
        }

        private static NameValueCollection Failure(string code, string message)
        {
            return new NameValueCollection { { "ACK", "Failure" }, { "L_ERRORCODE0", code }, { "L_SHORTMESSAGE0", message }, { "L_LONGMESSAGE0", message } };
        }

        private static string Format(DateTime date)
        {
            return date.ToString("s", CultureInfo.InvariantCulture) + "Z";
        }

        private static DateTime Parse(string date)
        {
            return DateTime.ParseExact(date.Replace("Z", ""), "s", CultureInfo.InvariantCulture);
        }
    }
}
