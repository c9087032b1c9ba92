/*
 * MVC controller in the Common area with no actions. Its one private method reads the lang setting
 * through FunServices.getLang.
 */
using System.Collections.Generic;
using System.Web.Mvc;



namespace MasterWebApp.Areas.Common.Controllers
{
    public class t_contract_categoryController : Controller
    {
        private void fullCombo()
        {
            string lang = DataLayer.FunServices.getLang("lang");
        }

    }
}
