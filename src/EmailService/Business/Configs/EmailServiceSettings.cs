/*
 * Declares no members; BaseEmailSenderService's constructor takes it as a dependency.
 */
namespace GALREVAN.EmailService.Business.Configs
{
    public class EmailServiceSettings
    {
    }
}
