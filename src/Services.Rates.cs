/*
 * Maps rate requests onto the IDbRates layer from DbManager.Instance: fetch by ID, list and count
 * by filter, pay a rate and summarize. Errors are logged and returned inside each handler's
 * response type instead of being thrown.
 */
using Common.Helper;
using Common.Service.ServiceModel.Rates;
using DbManager;
using ServiceStack;
using System;

namespace Server.FenvoRia
{
    public partial class Services
    {
        public GetRateResponse Any(GetRateRequest req)
        {

            try
            {
                DbManager.Interfaces.IDbRates dbRates;
                DbManager.DbManager.Instance(out dbRates);

                // Only req.ID is read, and the result is wrapped without checking for a missing
                // record.
                return new GetRateResponse(dbRates.GetRate(req.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetRateResponse(ex);
            }

        }


        public GetRatesResponse Any(GetRatesRequest filter)
        {

            try
            {
                DbManager.Interfaces.IDbRates dbRates;
                DbManager.DbManager.Instance(out dbRates);

                // List and count forward the same Filter property unchanged, so a page and its
                // total can use the same criteria.
                return new GetRatesResponse(dbRates.GetRates(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetRatesResponse(ex);
            }

        }

        public GetRatesCountResponse Any(GetRatesCountRequest filter)
        {

            try
            {
                DbManager.Interfaces.IDbRates dbRates;
                DbManager.DbManager.Instance(out dbRates);

                return new GetRatesCountResponse(dbRates.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetRatesCountResponse(ex);
            }
        }

        public PaymentRateResponse Any(PaymentRateRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbRates dbRates;
                DbManager.DbManager.Instance(out dbRates);

                // RatesModel, PaymentInfo and DatePayment travel together to PaymentRate, and
                // their order must match PaymentRate's parameters.
                return new PaymentRateResponse(dbRates.PaymentRate(request.RatesModel, request.PaymentInfo, request.DatePayment));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new PaymentRateResponse(ex);
            }
        }

        public GetSummaryRatesResponse Any(GetSummaryRatesRequest req)
        {

            try
            {

                DbManager.Interfaces.IDbRates dbRates;
                DbManager.DbManager.Instance(out dbRates);

                // GetSummaryRates returns a complete GetSummaryRatesResponse, which is passed back
                // as is; only the catch block builds one here.
                return dbRates.GetSummaryRates(req.Filter);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetSummaryRatesResponse(ex);
            }

        }
    }
}
