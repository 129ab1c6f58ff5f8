/*
 * One row of application-wide defaults, seeded by Db with id 1 and the values shown in the inline
 * notes. The fields cover a GPU setting list, XML encoding opacity and placement, QR pixel sizes
 * for 480, 720 and 1080, a 720 AAC flag, an IP address lock time and an event duration.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace FenveDex.Core
{
    public class DefaultSetting
    {

        public int DefaultSettingId { get; set; }

        /// <summary>
        /// Only digits and commas pass validation. "2,6,6,4" is accepted, while "2, 6" fails
        /// because of the space.
        /// </summary>
        [Required]
        [RegularExpression("^[\\d,]*$", ErrorMessage = "Can only contain numbers and commas")]
        public string GPUSetting { get; set; }    //"2,6,6,4"


        public int XMLEncodingOpacity { get; set; } /* 100 */
        public int XMLEncodingLocationX { get; set; } /* 0 */
        public int XMLEncodingLocationY { get; set; } /* 0 */
        public string XMLEncodingLocationAlignH { get; set; } = null!;/* "hcenter" */
        public string XMLEncodingLocationAlignV { get; set; } = null!; /* "vcenter" */

        public int QRPixels480 { get; set; } /* 3 */
        public int QRPixels720 { get; set;  } /* 6 */
        public int QRPixels1080 { get; set; } /* 10 */

        public bool Use720AAC { get; set; }

        public int IPAddressUserLockDurationInMinutes { get; set; }  /* 120 */

        public int EventDuration { get; set; } /* 90 */



    }
}
