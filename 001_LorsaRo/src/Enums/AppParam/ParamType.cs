/*
 * Editor control used to show each parameter, from text boxes to a JSON editor, numbered 0 to 10.
 */
namespace LorsaRo.Enums.AppParam
{
    public enum ParamType
    {
        TextBox_Text = 0,
        CheckBox = 1,
        TextBox_Time = 2,
        TextBox_Int = 3,
        RadioButton = 4,
        DropDownList = 5,
        HTMLTextBox = 6,
        ListBox = 7,
        JsonEditor = 8,
        TextBox_Float = 9,
        CBList = 10,
    }
}
