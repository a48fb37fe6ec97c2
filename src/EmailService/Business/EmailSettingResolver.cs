/*
 * Implements IEmailSettingResolver, which declares no members, so nothing is added here.
 */
namespace GALREVAN.EmailService.Business
{
    public class EmailSettingResolver : IEmailSettingResolver
    {
    }
}
