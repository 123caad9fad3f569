/*
 * Declares one factory method per service client, each built from an IAppContext; SupportService
 * asks NewSupportClient for a new client on every conversation it creates rather than keeping one.
 */
using CALDATRO.Client.Clients;

namespace CALDATRO.Client
{
    public interface IClientFactory
    {
        IActivationClient NewActivationClient(IAppContext context);

        ICustomerClient NewCustomerClient(IAppContext context);

        IFreeTrialClient NewFreeTrialClient(IAppContext context);

        IPasswordResetClient NewPasswordResetClient(IAppContext context);

        ISupportClient NewSupportClient(IAppContext context);

        ISyncClient NewSyncClient(IAppContext context);

        IPaperUpgradeClient NewPaperUpgradeClient(IAppContext context);
    }
}
