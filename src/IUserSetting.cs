/*
 * Contract for controls that load and save a user setting, switched by UseSaveSetting.
 */
using System.Web;
using System.Web.UI;

using StringList = AlriDor.Obecne.StringList;

namespace AlriDor.WebControls
{
    public interface IUserSetting
    {
        bool UseSaveSetting { get; set; }
        void LoadUserSetting();
        void SaveUserSetting();
    }
}
