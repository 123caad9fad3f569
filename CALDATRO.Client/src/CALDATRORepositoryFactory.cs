/*
 * Builds the concrete repositories behind IRepositoryFactory, creating each one from the
 * IAppContext passed in. Nothing is cached, so every call returns a new repository instance. A
 * caller that wants to reuse one repository across several operations has to keep the returned
 * object itself, as ReferenceService.ImportReferences and NewsMessageService.SyncNewsMessages do.
 * SyncService.UpdateSyncResults instead asks for new repositories on each pass through its loop.
 */
using CALDATRO.Client.Repositories;

namespace CALDATRO.Client
{
    public class CALDATRORepositoryFactory : IRepositoryFactory
    {
        public ICustomerRepository NewCustomerRepository(IAppContext context)
        {
            return new CustomerRepository(context);
        }

        public ICustomerSettingsRepository NewCustomerSetttingsRepository(IAppContext context)
        {
            return new CustomerSettingsRepository(context);
        }

        public ILocalInfoRepository NewLocalInfoRepository(IAppContext context)
        {
            return new LocalInfoRepository(context);
        }

        public INewsMessageRepository NewNewsMessageRepository(IAppContext context)
        {
            return new NewsMessageRepository(context);
        }

        public IPaperCitationRepository NewPaperCitationRepository(IAppContext context)
        {
            return new PaperCitationRepository(context);
        }

        public IPaperReferenceRepository NewPaperReferenceRepository(IAppContext context)
        {
            return new PaperReferenceRepository(context);
        }

        public IPaperRepository NewPaperRepository(IAppContext context)
        {
            return new PaperRepository(context);
        }

        public IReferenceRepository NewReferenceRepository(IAppContext context)
        {
            return new ReferenceRepository(context);
        }

        /// <summary>
        /// Legacy references get their own repository, separate from NewReferenceRepository; the
        /// reference services here match legacy data through the LegacyReferenceData field of
        /// ordinary references.
        /// </summary>
        public ILegacyReferenceRepository NewLegacyReferenceRepository(IAppContext context)
        {
            return new LegacyReferenceRepository(context);
        }
        /// <summary>
        /// Table-of-contents rows are the fifth entity type that SyncService uploads and marks as
        /// synced, alongside references, papers, paper references and paper citations.
        /// </summary>
        public IPaperTableOfContentsRepository NewPaperTOCRepository(IAppContext context)
        {
            return new PaperTableOfContentsRepository(context);
        }
    }
}
