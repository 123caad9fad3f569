/*
 * Builds the concrete API clients behind IClientFactory, creating each one from the IAppContext
 * passed in. Nothing is cached, so every call returns a new client instance. Services that reach a
 * client through a context's ClientFactory, as SyncService does for its sync client, get one of
 * these objects for each call they make.
 */
using CALDATRO.Client.Clients;

namespace CALDATRO.Client
{
    public class CALDATROClientFactory : IClientFactory
    {
        public IActivationClient NewActivationClient(IAppContext context)
        {
            return new ActivationClient(context);
        }

        public ICustomerClient NewCustomerClient(IAppContext context)
        {
            return new CustomerClient(context);
        }

        public IFreeTrialClient NewFreeTrialClient(IAppContext context)
        {
            return new FreeTrialClient(context);
        }

        public IPasswordResetClient NewPasswordResetClient(IAppContext context)
        {
            return new PasswordResetClient(context);
        }

        public ISupportClient NewSupportClient(IAppContext context)
        {
            return new SupportClient(context);
        }

        public ISyncClient NewSyncClient(IAppContext context)
        {
            return new SyncClient(context);
        }

        public IPaperUpgradeClient NewPaperUpgradeClient(IAppContext context)
        {
            return new PaperUpgradeClient(context);
        }
    }
}
