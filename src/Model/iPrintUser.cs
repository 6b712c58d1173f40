/*
 * Plain settable server, user name and password holder deriving from BaseModel.
 */
namespace iPrintManage.Model
{
    public class iPrintUser : BaseModel
    {
        public string Server { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
