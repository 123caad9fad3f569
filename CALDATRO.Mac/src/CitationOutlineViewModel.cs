/*
 * Wraps one Citation in an NSObject so it can serve as a child item under a reference row in an
 * outline view.
 */
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{

    public class CitationOutlineViewModel : NSObject
    {
        protected Citation _citation;

        public CitationOutlineViewModel(Citation myCitation)
        {
            _citation = myCitation;
        }

        public Citation Citation
        {
            get
            {
                return _citation;
            }
        }
    }
}
