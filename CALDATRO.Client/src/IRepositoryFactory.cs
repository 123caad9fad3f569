/*
 * One factory method per local repository, each built from an IAppContext. Four return a type
 * derived from IRepository of T (customer, customer settings, local info, news message); the other
 * six declare their own member sets.
 */
using CALDATRO.Client.Repositories;

namespace CALDATRO.Client
{
    public interface IRepositoryFactory
    {
        ICustomerRepository NewCustomerRepository(IAppContext context);

        ICustomerSettingsRepository NewCustomerSetttingsRepository(IAppContext context);

        ILocalInfoRepository NewLocalInfoRepository(IAppContext context);

        INewsMessageRepository NewNewsMessageRepository(IAppContext context);

        IPaperCitationRepository NewPaperCitationRepository(IAppContext context);

        IPaperReferenceRepository NewPaperReferenceRepository(IAppContext context);

        IPaperRepository NewPaperRepository(IAppContext context);

        IReferenceRepository NewReferenceRepository(IAppContext context);

        ILegacyReferenceRepository NewLegacyReferenceRepository(IAppContext context);

        IPaperTableOfContentsRepository NewPaperTOCRepository(IAppContext context);
    }
}
