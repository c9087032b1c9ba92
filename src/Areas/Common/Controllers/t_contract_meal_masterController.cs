/*
 * MVC controller in the Common area with no actions. It holds a nullable userID of 1 and a private
 * method that reads the lang setting.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
namespace MasterWebApp.Areas.Common.Controllers
{

    public class t_contract_meal_masterController : Controller
    { private void fullCombo()
        {
            string lang = DataLayer.FunServices.getLang("lang");
        }
        private Nullable<int> userID = 1;
    }
}
