/*
 * Holds the sender address, which the tests supply through EmailSettings:Sender.
 */
namespace GALREVAN.EmailService.Business.Configs
{
    public class EmailSettings
    {
        public string Sender { get; set; }
    }
}
