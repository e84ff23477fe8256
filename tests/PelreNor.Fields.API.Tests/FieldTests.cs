using System.Linq;
using MelnoNia.Core.Entities;
using MelnoNia.Core.Services;
using MelnoNia.Core.Tests;
using PelreNor.Basics.Entities;
using PelreNor.Exception;
using PririNor.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreNor.Fields.API.Tests
{
    public class FieldTests : Host
    {
        [Fact]
        public void LoadsGroupsAndFieldsWithTheirLocalizedNames()
        {
            OFCFieldGroupList lstGroups = new OFCFieldGroupList();
            lstGroups.Load();
            OFC_FIELD_GROUP objGroup = (OFC_FIELD_GROUP)Assert.Single(lstGroups);
            Assert.Equal("Perfil", objGroup.GetGroupName("pt-BR"));

            OFC_FIELD objField = new OFC_FIELD();
            objField.Load(null, "Company");
            Assert.Equal(OFCFieldType.Text, objField.FieldType);
            Assert.Equal(objGroup.ID, objField.Group.ID);
            Assert.Equal("Empresa", objField.GetFieldName("pt-BR"));
            Assert.Equal("Company", objField.GetFieldName("en-US"));
            objField.Order = 9;
            // Posting a change to a field definition is denied here.
            Assert.Throws<OFCAccessDeniedException>(() => objField.Post());
            // Loading an unknown key throws rather than leaving an empty field.
            Assert.Throws<OFCItemDoesNotExistsException>(() => new OFC_FIELD().Load(null, "NoSuchField"));
        }

        [Fact]
        public void StoresAMultiSelectionAsItsSavedOptionsAndDeletesIt()
        {
            // The options are inserted with NR_ORDER 1, 3, 2, so loading them in order gives
            // English, Portuguese, Spanish rather than insertion order.
            MariaDb.Execute(
                "INSERT INTO OFC_FIELD (ID_FIELD_GROUP, NM_FIELD_KEY, NM_FIELD_TYPE, NR_ORDER) VALUES (1, 'Languages', 'MultiSelectionList', 4)",
                "INSERT INTO OFC_FIELD_OPTION (ID_FIELD, NM_OPTION_KEY, NR_ORDER) SELECT ID, 'English', 1 FROM OFC_FIELD WHERE NM_FIELD_KEY = 'Languages'",
                "INSERT INTO OFC_FIELD_OPTION (ID_FIELD, NM_OPTION_KEY, NR_ORDER) SELECT ID, 'Spanish', 3 FROM OFC_FIELD WHERE NM_FIELD_KEY = 'Languages'",
                "INSERT INTO OFC_FIELD_OPTION (ID_FIELD, NM_OPTION_KEY, NR_ORDER) SELECT ID, 'Portuguese', 2 FROM OFC_FIELD WHERE NM_FIELD_KEY = 'Languages'");
            OFC_USER objUser = Register("Ana", "ana@cliente.example", "pt-BR");
            OFCSessionKey objSession = OFCNETRegisterServices.GetTempUserSession(objUser);
            OFCSessionKey objOther = OFCNETRegisterServices.GetTempUserSession(Register("Rui", "rui@cliente.example", "en-US"));
            OFC_USER_FIELD objField = OFCNETFieldServices.GetField(objSession, "Languages");

            OFCFieldOptionList lstOptions = new OFCFieldOptionList(objField);
            lstOptions.Load();
            Assert.Equal(new[] { "English", "Portuguese", "Spanish" }, new[] { 0, 1, 2 }.Select(i => ((OFC_FIELD_OPTION)lstOptions[i]).NameKey));
            Assert.Throws<OFCAccessDeniedException>(() => lstOptions.Post());

            // The middle option is new and unsaved. The stored response keeps only the saved
            // options, in the order given: Spanish, English.
            OFC_FIELD_OPTION[] arrChosen = { (OFC_FIELD_OPTION)lstOptions[2], new OFC_FIELD_OPTION(), (OFC_FIELD_OPTION)lstOptions[0] };
            new OFC_USER_FIELD_RESPONSE { Field = objField, UserOwner = objUser, Value = arrChosen }.Post(objSession);

            OFC_USER_FIELD_RESPONSE objResponse = OFCNETFieldServices.GetUserResponse(objSession, objUser, "Languages");
            Assert.Equal(new[] { "Spanish", "English" }, ((OFC_FIELD_OPTION[])objResponse.Value).Select(objOption => objOption.NameKey));

            // Only the owner's session may delete the response; another user's session is denied.
            Assert.Throws<OFCAccessDeniedException>(() => objResponse.Delete(objOther));
            objResponse.Delete(objSession);
            // Once the response is deleted, GetUserResponse returns null.
            Assert.Null(OFCNETFieldServices.GetUserResponse(objSession, objUser, "Languages"));
        }
    }
}
