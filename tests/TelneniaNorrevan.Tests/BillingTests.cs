using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using Npgsql;
using PayPal.Stub;
using Telnenia.Norrevan.Api.Model.BillingModule.Business;
using Telnenia.Norrevan.Api.Model.BillingModule.Entities;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.DashboardModule.Business;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.JobModule.Business;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    public class BillingTests
    {
        private static readonly PayPalService PayPal;
        private static readonly string ConfirmUrl;

        static BillingTests()
        {
            using (new RequestContext())
            {
                ConfirmUrl = WebConfigurationManager.AppSettings["PayPalConfirmUrl"];
                // The stub listens on the port of the configured endpoint, the one BillingBus
                // calls.
                PayPal = new PayPalService(new Uri(WebConfigurationManager.AppSettings["PayPalEndpoint"]).Port);
            }
        }

        /// <summary>
        /// The factory ignores its user, and which user acts is left to TestData.As.
        /// </summary>
        private static readonly Func<User, BillingBus> Bus = user => new BillingBus();

        private static string Agree(BillingBus bus, long storage)
        {
            return bus.CreateSubscriptionAgreement(2, 100, 3, storage, "http://app/ok", "http://app/cancel");
        }

        /// <summary>
        /// The token of a new agreement of 2 users, 100 features, 3 maps and the storage in GB.
        /// </summary>
        private static string Subscribe(User admin, long storage = 1)
        {
            // The agreement call returns ConfirmUrl followed by the token, so cutting that prefix
            // leaves the token.
            return TestData.As(admin, Bus, bus => Agree(bus, storage)).Substring(ConfirmUrl.Length);
        }

        /// <summary>
        /// A new trial client's admin whose agreement the service accepted and ConfirmCurrentSubscription confirmed.
        /// </summary>
        private static User Subscribed()
        {
            var admin = TestData.CreateUser(TestData.CreateClient(), "admin");
            PayPal.AcceptAgreement(Subscribe(admin));
            TestData.As(admin, Bus, bus => bus.ConfirmCurrentSubscription());
            return admin;
        }

        private static List<Billing> Billings(int clientId)
        {
            using (new RequestContext())
            {
                return new SystemRepository().List<Billing>().Where(b => b.Client.Id == clientId).OrderBy(b => b.Id).ToList();
            }
        }

        private static Client ClientOf(int clientId)
        {
            using (new RequestContext())
            {
                return new SystemRepository().Get<Client>(clientId);
            }
        }

        private static object Sql(string sql, object id)
        {
            return TestData.Scalar(sql, new NpgsqlParameter("id", id));
        }

        [Fact]
        public void CreateSubscriptionAgreementRefusals()
        {
            var client = TestData.CreateClient();
            Assert.Equal("GC_USER_NOT_AUTHORIZED", TestData.Error(TestData.CreateUser(client), Bus, bus => Agree(bus, 1)));
            var admin = TestData.CreateUser(client, "admin");
            // 1.5 GB already used, so a 1 GB agreement is refused.
            Sql("UPDATE norrevan.clients SET upload_current = 1536 * 1024 * 1024 WHERE id = @id", client.Id);
            Assert.Equal("GC_INVALID_PLAN", TestData.Error(admin, Bus, bus => Agree(bus, 1)));
            Sql("UPDATE norrevan.clients SET plan = 'corporate' WHERE id = @id", client.Id);
            // A corporate client is refused even with enough storage, and refusals leave no
            // billing row.
            Assert.Equal("GC_INVALID_PLAN", TestData.Error(admin, Bus, bus => Agree(bus, 2)));
            Assert.Empty(Billings(client.Id));
        }

        [Fact]
        public void SubscriptionIsConfirmedOnlyOnceTheAgreementIsAccepted()
        {
            var client = TestData.CreateClient();
            var admin = TestData.CreateUser(client, "admin");
            Sql("UPDATE norrevan.clients SET upload_current = 1536 * 1024 * 1024 WHERE id = @id", client.Id);
            var token = Subscribe(admin, 2);

            var billing = Billings(client.Id).Single();
            Assert.Equal(token, billing.Token);
            // Each quantity (2 users, 100 features, 3 maps, 2 GB) is paired with a factor: 22 +
            // 300 + 6 + 4 = 332.
            Assert.Equal(2 * 11 + 100 * 3 + 3 * 2 + 2 * 2, billing.BillingValue);
            Assert.True(billing.Active);
            Assert.Equal("subscription", billing.Plan);
            Assert.Contains(new List<string> { "BILLINGAGREEMENTACCEPTEDSTATUS", "0" }, TestData.As(admin, Bus, bus => bus.GetDetails(token)));

            // Confirming before the agreement is accepted changes nothing: BillingId stays null,
            // the plan stays trial and the confirm URL is still offered.
            TestData.As(admin, Bus, bus => bus.ConfirmSubscriptionByToken(token));
            Assert.Null(Billings(client.Id).Single().BillingId);
            Assert.Equal("trial", ClientOf(client.Id).Plan);
            Assert.Equal(ConfirmUrl + token, TestData.As(admin, Bus, bus => bus.GetPayPalConfirmUrl()));

            PayPal.AcceptAgreement(token);
            TestData.As(admin, Bus, bus => bus.ConfirmSubscriptionByToken(token));
            billing = Billings(client.Id).Single();
            // Acceptance assigns the "I-" profile id and copies the agreement's limits to the
            // client. 2 GB is stored as 2147483648 bytes.
            Assert.StartsWith("I-", billing.BillingId);
            Assert.True(billing.Accepted);
            var confirmed = ClientOf(client.Id);
            Assert.Equal("subscription", confirmed.Plan);
            Assert.Equal(new[] { 2, 100, 3 }, new[] { confirmed.UsersMax, confirmed.FeaturesMax, confirmed.MapsMax });
            Assert.Equal(2L * 1024 * 1024 * 1024, confirmed.UploadMax);
            Assert.Equal(billing.BillingStartDate, confirmed.Expires);
            Assert.True(confirmed.Expires > DateTime.UtcNow);
            // Once confirmed, there is no confirm URL left to offer.
            Assert.Equal("", TestData.As(admin, Bus, bus => bus.GetPayPalConfirmUrl()));
        }

        [Fact]
        public void RequestBillingStatusMovesTheExpiryOnlyForAPaidCycle()
        {
            var admin = TestData.CreateUser(TestData.CreateClient(), "admin");
            var status = TestData.As(admin, Bus, bus => bus.RequestBillingStatus());
            // A trial client without an agreement is reported inactive.
            Assert.False(status.Active);
            Assert.Equal("trial", status.CurrentPlan);

            PayPal.AcceptAgreement(Subscribe(admin));
            TestData.As(admin, Bus, bus => bus.ConfirmCurrentSubscription());
            var clientId = admin.Client.Id;
            var billing = Billings(clientId).Single();
            using (new RequestContext())
            {
                status = new BillingBus().RequestBillingStatus(clientId);
            }
            Assert.True(status.Active);
            // Confirmation alone sets the expiry to the billing start date.
            Assert.Equal(billing.BillingStartDate, ClientOf(clientId).Expires);

            PayPal.PayCycle(billing.BillingId);
            using (new RequestContext())
            {
                status = new BillingBus().RequestBillingStatus(clientId);
            }
            // Only a paid cycle moves the expiry, 30 days past the start, and records a Payment
            // with the same value and expiry.
            var expires = billing.BillingStartDate.AddDays(30);
            Assert.Equal(expires, status.ExpireDate);
            Assert.Equal(expires, ClientOf(clientId).Expires);
            using (new RequestContext())
            {
                var payment = new SystemRepository().List<Payment>().Single(p => p.ClientId == clientId);
                Assert.Equal(billing.BillingId, payment.BillingId);
                Assert.Equal(billing.BillingValue, payment.Value);
                Assert.Equal(expires, payment.ExpireDate);
            }
        }

        [Fact]
        public void RequestBillingStatusBillsAnOwedBalance()
        {
            var admin = Subscribed();
            var profile = Billings(admin.Client.Id).Single().BillingId;
            // With a balance owed, every status request bills it again, as the fail count of 1
            // then 2 and the stub's 2 bills show.
            PayPal.OweBalance(profile, 50);

            var status = TestData.As(admin, Bus, bus => bus.RequestBillingStatus());
            Assert.Equal(50.0, status.DebtAmount);
            Assert.Equal(DateTime.Today, status.DebtBillingDate);
            Assert.Equal(1, status.DebtBillingFails);
            Assert.Equal(2, TestData.As(admin, Bus, bus => bus.RequestBillingStatus()).DebtBillingFails);
            Assert.Equal(2, PayPal.Bills(profile));

            var rows = TestData.As(admin, Bus, bus => bus.BillOutstandingAmount(profile));
            // The first row names the service call. The explicit BillOutstandingAmount makes the
            // third bill.
            Assert.Equal(new List<string> { "[[ GetRecurringPaymentsProfileDetails ]]", "True" }, rows[0]);
            Assert.Contains(new List<string> { "OUTSTANDINGBALANCE", "50.00" }, rows);
            Assert.Equal(new List<string> { "ACK", "Success" }, rows.Last(r => r[0] == "ACK"));
            Assert.Equal(3, PayPal.Bills(profile));
        }

        [Fact]
        public void CancelSubscriptions()
        {
            var admin = Subscribed();
            var billing = Billings(admin.Client.Id).Single();
            Assert.Equal("GC_USER_NOT_AUTHORIZED", TestData.Error(TestData.CreateUser(admin.Client), Bus, bus => bus.CancelCurrentSubscription()));
            // Cancelling a client by id is refused even to that client's own admin.
            Assert.Equal("GC_USER_NOT_AUTHORIZED", TestData.Error(admin, Bus, bus => bus.CancelClientSubscription(admin.Client.Id)));
            TestData.As(admin, Bus, bus => bus.CancelSubscriptionByToken(billing.Token));
            // Cancelling a confirmed agreement by token leaves it active.
            Assert.True(Billings(admin.Client.Id).Single().Active);

            // The current subscription is cancelled both locally and in the service profile.
            TestData.As(admin, Bus, bus => bus.CancelCurrentSubscription());
            Assert.Equal("Canceled by User", Billings(admin.Client.Id).Single().Status);
            Assert.Contains(new List<string> { "STATUS", "Cancelled" }, TestData.As(admin, Bus, bus => bus.GetProfile(billing.BillingId)));

            var other = Subscribed();
            var sysman = TestData.CreateUser(admin.Client, "sysman");
            // A sysman may cancel another client's subscription.
            TestData.As(sysman, Bus, bus => bus.CancelClientSubscription(other.Client.Id));
            billing = Billings(other.Client.Id).Single();
            Assert.False(billing.Active);
            Assert.Contains(new List<string> { "STATUS", "Cancelled" }, TestData.As(admin, Bus, bus => bus.GetProfile(billing.BillingId)));
        }

        [Fact]
        public void ANewAgreementCancelsTheCurrentAndAnUnconfirmedOneIsCanceledByToken()
        {
            var admin = TestData.CreateUser(TestData.CreateClient(), "admin");
            var first = Subscribe(admin);
            var second = Subscribe(admin);
            var billings = Billings(admin.Client.Id);
            Assert.Equal(new[] { first, second }, billings.Select(b => b.Token));
            // A new agreement deactivates the previous one.
            Assert.Equal(new[] { false, true }, billings.Select(b => b.Active));

            TestData.As(admin, Bus, bus => bus.CancelSubscriptionByToken(second));
            Assert.Equal("Canceled by Token", Billings(admin.Client.Id).Last().Status);
            // Cancelling the pending one by token leaves no confirm URL.
            Assert.Equal("", TestData.As(admin, Bus, bus => bus.GetPayPalConfirmUrl()));
        }

        [Fact]
        public void SubscriptionCountsAndClientList()
        {
            Func<List<List<string>>> counts = () =>
            {
                using (new RequestContext())
                {
                    return new BillingBus().GetNewSubscriptions().ToList();
                }
            };
            Func<List<List<string>>, string, int> count = (rows, label) => int.Parse(rows.Single(r => r[0] == label)[1]);
            var before = counts();
            // A unique plan name keeps the per-plan count and list to these two clients.
            var plan = "p" + TestData.NewLogin();
            var listed = TestData.CreateClient(-3);
            var unlisted = TestData.CreateClient();
            var after = counts();
            Assert.Equal(7, after.Count);
            // xUnit may run other test classes at the same time, so counts are compared as
            // increases, not exact values.
            Assert.True(count(after, "TRIAL EXPIRED") > count(before, "TRIAL EXPIRED"));
            // Both new clients count as TRIAL, the expired one included.
            Assert.True(count(after, "TRIAL") >= count(before, "TRIAL") + 2);

            TestData.Scalar("UPDATE norrevan.clients SET plan = @plan WHERE id IN (@listed, @unlisted)", new NpgsqlParameter("plan", plan),
                new NpgsqlParameter("listed", listed.Id), new NpgsqlParameter("unlisted", unlisted.Id));
            // Only the listed client gets a session, and the one without a session is left out of
            // the unfiltered list.
            Sql("INSERT INTO norrevan.sessions (client, sessionid, created, expires) VALUES (@id, md5(random()::text), now(), now())", listed.Id);
            using (new RequestContext())
            {
                Assert.Contains(new List<string> { plan.ToUpper(), "2" }, DashboardBus.GetNewSubscriptions());
                Assert.Equal(new[] { listed.Id }, DashboardBus.GetClientList(plan).Select(c => c.Id));
                var all = DashboardBus.GetClientList(null).ToList();
                Assert.Equal(1, all.Single(c => c.Id == listed.Id).Sessions);
                Assert.DoesNotContain(all, c => c.Id == unlisted.Id);
            }
        }

        [Fact]
        public void UpdateNextClientBillingStatusRequestsOneActiveClientPerRun()
        {
            var first = TestData.CreateClient();
            var second = TestData.CreateClient();
            // Tokens the service does not know: a requested client's subscription expires.
            Action<int> bill = id => Sql("INSERT INTO norrevan.billing (client, token, active, status, created, billing_start_date) VALUES (@id, 'EC-DESCONHECIDO', true, 'Created', now(), now())", id);
            bill(first.Id);
            bill(second.Id);
            Func<string, object> config = key => Sql("SELECT value FROM norrevan.jobconfig WHERE key = @id", key);
            Func<bool> run = () =>
            {
                using (new RequestContext())
                {
                    return new JobBus().UpdateNextClientBillingStatus();
                }
            };
            // With today's run date and the pointer just below the first client, the next run
            // handles the first client.
            Sql("UPDATE norrevan.jobconfig SET value = @id WHERE key = 'BILLING_RUN_DATE'", DateTime.Today.ToString("dd/MM/yyyy"));
            Sql("UPDATE norrevan.jobconfig SET value = @id WHERE key = 'BILLING_RUN_CLIENT'", (first.Id - 1).ToString());

            Assert.True(run());
            Assert.Equal(first.Id.ToString(), config("BILLING_RUN_CLIENT"));
            // Each run requests one client, and the stub does not know its token, so that
            // subscription expires.
            Assert.Equal("Expired", Billings(first.Id).Single().Status);
            Assert.Equal("Created", Billings(second.Id).Single().Status);
            Assert.True(run());
            Assert.Equal(second.Id.ToString(), config("BILLING_RUN_CLIENT"));
            // With no later client left, the run returns false and the pointer stays.
            Assert.False(run());
            Assert.Equal(second.Id.ToString(), config("BILLING_RUN_CLIENT"));

            bill(first.Id);
            // A run date of yesterday makes the run start over, so the pointer drops back to the
            // first client or below.
            Sql("UPDATE norrevan.jobconfig SET value = @id WHERE key = 'BILLING_RUN_DATE'", DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"));
            Assert.True(run());
            Assert.True(int.Parse((string)config("BILLING_RUN_CLIENT")) <= first.Id);
        }

        [Fact]
        public void AddRequestOnQueueCancelsAnIdenticalPendingRequest()
        {
            var executor = TestData.NewLogin();
            Action<int> add = value =>
            {
                using (new RequestContext())
                {
                    // The request is stored as JSON of the dictionary.
                    new JobBus().AddRequestOnQueue("routing", new Dictionary<string, object> { { "layer", value } }, 42, executor);
                }
            };
            add(1);
            add(2);
            add(1);
            var pending = Sql("SELECT string_agg(request || ':' || complete || ':' || coalesce(response, ''), '|' ORDER BY id) FROM norrevan.jobqueue WHERE requester = @id", executor);
            // A repeated identical request completes the pending copy with "Canceled by New
            // Request", while a different request stays pending.
            Assert.Equal("{\"layer\":1}:true:Canceled by New Request|{\"layer\":2}:false:|{\"layer\":1}:false:", pending);
        }
    }
}
