/*
 * Declares no members; EmailSettingResolver implements it and BaseEmailSenderService receives it.
 */
namespace GALREVAN.EmailService.Business
{
    public interface IEmailSettingResolver
    {
    }
}
