using System;
using Telnenia.Norrevan.Api.Model.ToolsModule;

namespace Telnenia.Norrevan.Api.Model.BillingModule.Business
{
    public class PayPalBus
    {
        public bool SetExpressCheckoutForRecurringPayment(double amount, string description, string returnUrl, string cancelUrl, out NVPCodec decoder)
        {
            throw new NotImplementedException();
        }

        public string GeneratePayPalConfirmURL(string token)
        {
            throw new NotImplementedException();
        }

        public bool GetCheckoutDetails(string token, out NVPCodec decoder)
        {
            throw new NotImplementedException();
        }

        public bool CreateRecurringPaymentsProfile(string token, DateTime start, string description, string billingPeriod, int billingFrequency, double amount, out NVPCodec decoder)
        {
            throw new NotImplementedException();
        }

        public bool GetRecurringPaymentsProfileDetails(string profileId, out NVPCodec decoder)
        {
            throw new NotImplementedException();
        }

        public bool CancelRecurringPaymentsProfile(string profileId, string note, out NVPCodec decoder)
        {
            throw new NotImplementedException();
        }

        public bool BillOutstandingAmount(string profileId, double amount, string note, out NVPCodec decoder)
        {
            throw new NotImplementedException();
        }
    }
}
