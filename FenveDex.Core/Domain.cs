/*
 * A stored host name, where the row with id 1 counts as the default and FullDomainName adds an
 * https scheme.
 */
namespace FenveDex.Core
{
    public class Domain
    {

        public int DomainId { get; set; }
        
        public string DomainName { get; set; } = null!;

        public bool IsDefault
        {
            get
            {
                // Computed from the key alone, so nothing is stored for it.
                return DomainId == 1;
            }
        }

        public string FullDomainName
        {
            get
            {
                return $@"https://{DomainName}";
            }
        }
    }
}
