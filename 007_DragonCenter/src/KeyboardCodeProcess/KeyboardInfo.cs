/*
 * Translates Windows Forms virtual-key values into keyboard scan codes and then into localized key
 * labels. A key value is first mapped to a set-1 scan code through MapVirtualKeyEx.
 * CheckExtendedBit then adds the 0xE0 high byte where it is needed, SCC converts the result to a
 * set-2 code, and that code is looked up in a label table. The table is chosen once, in the
 * constructor, from the application's language setting, so an instance keeps its labels until it
 * is rebuilt. The int flag parameters decide whether navigation keys get the extended prefix and,
 * in TranslateExtendKeyToNumPadKeys, whether they are remapped to numeric-keypad keys.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Hotkey_Config;

namespace KeyboardCodeProcess
{
    /// <summary>
    /// The only state is the converter and one label table, both set in the constructor; after that
    /// every method is a lookup or translation that changes nothing.
    /// </summary>
    public class KeyboardInfo
    {
        /// <summary>
        /// Created once in the constructor and used for every set-1 to set-2 step, in
        /// GetScanCodeSet2 and in the two GetKeyString overloads that convert.
        /// </summary>
        private ScanCodeConverter SCC;
        const uint MAPVK_VK_TO_VSC = (0x00);   //映射虚拟键值到硬件Set1扫描码，不区分左右 
        const uint MAPVK_VSC_TO_VK = (0x01);   //映射硬件Set1扫描码到虚拟键值，不区分左右 
        const uint MAPVK_VK_TO_CHAR = (0x02);  //映射虚拟键值到字符
        const uint MAPVK_VSC_TO_VK_EX = (0x03);  //映射硬件Set1扫描码到虚拟键值，区分左右
        const uint MAPVK_VK_TO_VSC_EX = (0x04);  //映射虚拟键值到硬件Set1扫描码，区分左右 


        /// <summary>
        /// Label table keyed by set-2 scan code; filled once by DictionaryLoad and afterwards only
        /// read, by GetKeyString(uint).
        /// </summary>
        private Dictionary<uint, string> m_MapSet2ToKbString;

        /// <summary>
        /// Builds the converter and the label table before returning, so every public method can be
        /// called right away; the language read here fixes the labels for the life of the instance.
        /// </summary>
        public KeyboardInfo()
        {
            SCC = new ScanCodeConverter(true,true);
            DictionaryLoad();
        }

        /// <summary>
        /// Picks one of seven tables by language code: Japanese, French, German, Spanish, Russian
        /// and Korean each have their own, and any other value gets the default table. Each
        /// collection initializer calls Add once per entry, so a repeated key inside one table
        /// would throw ArgumentException when the table is built.
        /// </summary>
        private void DictionaryLoad()
        {
            // Read only here; a null language code matches no case in a string switch and so also
            // lands on the default table.
            switch (Dragon_Center.App.Languages)
            {
                case "ja":
                    // Japanese table: it has entries such as Hankaku at 0x0E and Muhenkan at 0x67
                    // that no other table has, and no 0x61 entry, so that code gets an empty label
                    // here.
                    m_MapSet2ToKbString = new Dictionary<uint, string>()
    {
        {0x01,"F9"},
        {0x02,"F7"},
        {0x03,"F5"},
        {0x04,"F3"},
        {0x05,"F1"},
        {0x06,"F2"},
        {0x07,"F12"},
        {0x09,"F10"},
        {0x0A,"F8"},
        {0x0B,"F6"},
        {0x0C,"F4"},
        {0x0D,"Tab"},
        {0x0E,"Hankaku"},
        {0x11,"Left_Alt"},
        {0x12,"Left_Shift"},
        {0x14,"Left_Ctrl"},
        {0x15,"Q"},
        {0x16,@"1"},
        {0x1A,"Z"},
        {0x1B,"S"},
        {0x1C,"A"},
        {0x1D,"W"},
        {0x1E,@"2"},
        {0x21,"C"},
        {0x22,"X"},
        {0x23,"D"},
        {0x24,"E"},
        {0x25,@"4"},
        {0x26,@"3"},
        {0x27,@"4"},
        {0x29,"Space"},
        {0x2A,"V"},
        {0x2B,"F"},
        {0x2C,"T"},
        {0x2D,"R"},
        {0x2E,@"5"},
        {0x31,"N"},
        {0x32,"B"},
        {0x33,"H"},
        {0x34,"G"},
        {0x35,"Y"},
        {0x36,@"6"},
        {0x3A,"M"},
        {0x3B,"J"},
        {0x3C,"U"},
        {0x3D,@"7"},
        {0x3E,@"8"},
        {0x41,@"<"},
        {0x42,"K"},
        {0x43,"I"},
        {0x44,"O"},
        {0x45,@"0"},
        {0x46,@"9"},
        {0x49,@">"},
        {0x4A,@"/"},
        {0x4B,"L"},
        {0x4C,"+"},
        {0x4D,"P"},
        {0x4E,@"-"},
        {0x51,@"\"},
        {0x52,":"},
        {0x54,@"@"},
        {0x55,@"^"},
        {0x58,"Caps_Lock"},
        {0x59,"Right_Shift"},
        {0x5A,"Enter"},
        {0x5B,"["},
        {0x5D,"]"},
        {0x66,"Backspace"},
        {0x67,"Muhenkan"},
        {0x69,"Numpad_1"},
        {0x6A,"Yen"},
        {0x6B,"Numpad_4"},
        {0x6C,"Numpad_7"},
        {0x70,"Numpad_0"},
        {0x71,"Numpad_Dot"},
        {0x72,"Numpad_2"},
        {0x73,"Numpad_5"},
        {0x74,"Numpad_6"},
        {0x75,"Numpad_8"},
        {0x76,"ESC"},
        {0x77,"Num_Lock"},
        {0x78,"F11"},
        {0x79,"Numpad_+"},
        {0x7A,"Numpad_3"},
        {0x7B,"Numpad_-"},
        {0x7C,"Numpad_*"},
        {0x7D,"Numpad_9"},
        {0x7E,"Screen_Lock"},
        {0x83,"F7"},
        {0x86,"Right_Ctrl"},
        {0x87,"Right_Alt"},
        {0x88,"Print_Screen"},
        {0x89,"Pause"},
        {0x8A,"Insert"},
        {0x8B,"Home"},
        {0x8C,"Page_Up"},
        {0x8D,"Delete"},
        {0x8E,"End"},
        {0x8F,"Page_Down"},
        {0x90,"Arrow_Up"},
        {0x91,"Arrow_Left"},
        {0x92,"Arrow_Down"},
        {0x93,"Arrow_Right"},
        {0x94,"Numpad_/"},
        {0x95,"Numpad_Enter"},
        {0x9C,"Win"},
        {0x9D,"Right_Win"},
        {0x9E,"Menu"}
    };
                    break;
                case "fr":
                    // French table: letters follow the layout's positions (0x15 is A and 0x1C is Q
                    // here, the reverse of the default table), and like the Japanese table it
                    // carries a 0x6A entry.
                    m_MapSet2ToKbString = new Dictionary<uint, string>()
    {
        {0x01,"F9"},
        {0x02,"F7"},
        {0x03,"F5"},
        {0x04,"F3"},
        {0x05,"F1"},
        {0x06,"F2"},
        {0x07,"F12"},
        {0x09,"F10"},
        {0x0A,"F8"},
        {0x0B,"F6"},
        {0x0C,"F4"},
        {0x0D,"Tab"},
        {0x0E,@"2"},
        {0x11,"Left_Alt"},
        {0x12,"Shift gauche"},
        {0x14,"Ctrl G"},
        {0x15,"A"},
        {0x16,"&"},
        {0x1A,"W"},
        {0x1B,"S"},
        {0x1C,"Q"},
        {0x1D,"Z"},
        {0x1E,"É"},
        {0x21,"C"},
        {0x22,"X"},
        {0x23,"D"},
        {0x24,"E"},
        {0x25,"'"},
        {0x26,"\""},
        {0x27,"'"},
        {0x29,"Espace"},
        {0x2A,"V"},
        {0x2B,"F"},
        {0x2C,"T"},
        {0x2D,"R"},
        {0x2E,"("},
        {0x31,"N"},
        {0x32,"B"},
        {0x33,"H"},
        {0x34,"G"},
        {0x35,"Y"},
        {0x36,"-"},
        {0x3A,","},
        {0x3B,"J"},
        {0x3C,"U"},
        {0x3D,"È"},
        {0x3E,"_"},
        {0x41,"."},
        {0x42,"K"},
        {0x43,"I"},
        {0x44,"O"},
        {0x45,"À"},
        {0x46,"Ç"},
        {0x49,":"},
        {0x4A,"!"},
        {0x4B,"L"},
        {0x4C,"M"},
        {0x4D,"P"},
        {0x4E,")"},
        {0x51,"\\"},
        {0x52,"Ù"},
        {0x54,"^"},
        {0x55,"="},
        {0x58,"Verr Maj"},
        {0x59,"Maj droite"},
        {0x5A,"ENTRÉE"},
        {0x5B,"$"},
        {0x5D,"✻"},
        {0x61,@"<"},
        {0x66,"Retour arr"},
        {0x69,"Num_1"},
        {0x6A,"Yen"},
        {0x6B,"Num_4"},
        {0x6C,"Num_7"},
        {0x70,"Num_0"},
        {0x71,"Num_Dot"},
        {0x72,"Num_2"},
        {0x73,"Num_5"},
        {0x74,"Num_6"},
        {0x75,"Num_8"},
        {0x76,"ÉCHAP"},
        {0x77,"Verr num"},
        {0x78,"F11"},
        {0x79,"Num_+"},
        {0x7A,"Num_3"},
        {0x7B,"Num_-"},
        {0x7C,"Num_*"},
        {0x7D,"Num_9"},
        {0x7E,"Verr.écr"},
        {0x83,"F7"},
        {0x86,"Ctrl D"},
        {0x87,"ALTGR"},
        {0x88,"Imp.écr"},
        {0x89,"Pause"},
        {0x8A,"Insertion"},
        {0x8B,"Touche ↖"},
        {0x8C,"PgPréc"},
        {0x8D,"Suppr"},
        {0x8E,"Fin"},
        {0x8F,"PgSuiv"},
        {0x90,"Flèche haut"},
        {0x91,"Flèche G"},
        {0x92,"Flèche bas"},
        {0x93,"Flèche D"},
        {0x94,"Num_/"},
        {0x95,"Pavé num"},
        {0x9C,"Win"},
        {0x9D,"Win D"},
        {0x9E,"Menu"}
    };
                    break;
                case "de":
                    // German table: 0x1A and 0x35 swap to Y and Z compared with the default table,
                    // and 0x9E carries a different label than Menu.
                    m_MapSet2ToKbString = new Dictionary<uint, string>()
    {
        {0x01,"F9"},
        {0x02,"F7"},
        {0x03,"F5"},
        {0x04,"F3"},
        {0x05,"F1"},
        {0x06,"F2"},
        {0x07,"F12"},
        {0x09,"F10"},
        {0x0A,"F8"},
        {0x0B,"F6"},
        {0x0C,"F4"},
        {0x0D,"Tab"},
        {0x0E,@"^"},
        {0x11,"Left_Alt"},
        {0x12,"Shift links"},
        {0x14,"Strg links"},
        {0x15,"Q"},
        {0x16,@"1"},
        {0x1A,"Y"},
        {0x1B,"S"},
        {0x1C,"A"},
        {0x1D,"W"},
        {0x1E,@"2"},
        {0x21,"C"},
        {0x22,"X"},
        {0x23,"D"},
        {0x24,"E"},
        {0x25,@"4"},
        {0x26,@"3"},
        {0x27,@"4"},
        {0x29,"Leer"},
        {0x2A,"V"},
        {0x2B,"F"},
        {0x2C,"T"},
        {0x2D,"R"},
        {0x2E,@"5"},
        {0x31,"N"},
        {0x32,"B"},
        {0x33,"H"},
        {0x34,"G"},
        {0x35,"Z"},
        {0x36,@"6"},
        {0x3A,"M"},
        {0x3B,"J"},
        {0x3C,"U"},
        {0x3D,@"7"},
        {0x3E,@"8"},
        {0x41,@","},
        {0x42,"K"},
        {0x43,"I"},
        {0x44,"O"},
        {0x45,@"0"},
        {0x46,@"9"},
        {0x49,@"."},
        {0x4A,@"-"},
        {0x4B,"L"},
        {0x4C,"Ö"},
        {0x4D,"P"},
        {0x4E,@"ß"},
        {0x52,"Ä"},
        {0x54,"Ü"},
        {0x55,"'"},
        {0x58,"Shift Lock"},
        {0x59,"Shift rechts"},
        {0x5A,"Enter"},
        {0x5B,"+"},
        {0x5D,"#"},
        {0x61,@"<"},
        {0x66,"Rück"},
        {0x69,"Ziffer_1"},
        {0x6B,"Ziffer_4"},
        {0x6C,"Ziffer_7"},
        {0x70,"Ziffer_0"},
        {0x71,"Ziffer_Dot"},
        {0x72,"Ziffer_2"},
        {0x73,"Ziffer_5"},
        {0x74,"Ziffer_6"},
        {0x75,"Ziffer_8"},
        {0x76,"ESC"},
        {0x77,"Num_Lock"},
        {0x78,"F11"},
        {0x79,"Ziffer_+"},
        {0x7A,"Ziffer_3"},
        {0x7B,"Ziffer_-"},
        {0x7C,"Ziffer_*"},
        {0x7D,"Ziffer_9"},
        {0x7E,"Bildlauf"},
        {0x7F,"Print_Lock"},
        {0x83,"F7"},
        {0x86,"Strg rechts"},
        {0x87,"ALTGR"},
        {0x88,"Druck"},
        {0x89,"Pause"},
        {0x8A,"Einfügen"},
        {0x8B,"Pos 1"},
        {0x8C,"Bild auf"},
        {0x8D,"Löschen"},
        {0x8E,"Ende"},
        {0x8F,"Bild ab"},
        {0x90,"Pfeil oben"},
        {0x91,"Pfeil links"},
        {0x92,"Pfeil unten"},
        {0x93,"Pfeil rechts"},
        {0x94,"Ziffer_/"},
        {0x95,"Numpad Enter"},
        {0x9C,"Win"},
        {0x9D,"Win rechts"},
        {0x9E,"<"}
    };
                    break;
                case "es":
                    // Spanish table: same letter positions as the default table, with Spanish
                    // names for modifier, navigation and keypad keys and its own punctuation
                    // labels.
                    m_MapSet2ToKbString = new Dictionary<uint, string>()
    {
        {0x01,"F9"},
        {0x02,"F7"},
        {0x03,"F5"},
        {0x04,"F3"},
        {0x05,"F1"},
        {0x06,"F2"},
        {0x07,"F12"},
        {0x09,"F10"},
        {0x0A,"F8"},
        {0x0B,"F6"},
        {0x0C,"F4"},
        {0x0D,"Tabulador"},
        {0x0E,"º"},
        {0x11,"Alt"},
        {0x12,"Mayús Izq"},
        {0x14,"Ctrl izq"},
        {0x15,"Q"},
        {0x16,@"1"},
        {0x1A,"Z"},
        {0x1B,"S"},
        {0x1C,"A"},
        {0x1D,"W"},
        {0x1E,@"2"},
        {0x21,"C"},
        {0x22,"X"},
        {0x23,"D"},
        {0x24,"E"},
        {0x25,@"4"},
        {0x26,@"3"},
        {0x27,@"4"},
        {0x29,"Espacio"},
        {0x2A,"V"},
        {0x2B,"F"},
        {0x2C,"T"},
        {0x2D,"R"},
        {0x2E,@"5"},
        {0x31,"N"},
        {0x32,"B"},
        {0x33,"H"},
        {0x34,"G"},
        {0x35,"Y"},
        {0x36,@"6"},
        {0x3A,"M"},
        {0x3B,"J"},
        {0x3C,"U"},
        {0x3D,@"7"},
        {0x3E,@"8"},
        {0x41,@","},
        {0x42,"K"},
        {0x43,"I"},
        {0x44,"O"},
        {0x45,@"0"},
        {0x46,@"9"},
        {0x49,@"."},
        {0x4A,@"-"},
        {0x4B,"L"},
        {0x4C,"Ñ"},
        {0x4D,"P"},
        {0x4E,@"."},
        {0x52,"\""},
        {0x54,"'"},
        {0x55,"¡"},
        {0x58,"Bloq Mayús"},
        {0x59,"Mayús Der"},
        {0x5A,"Entrar"},
        {0x5B,"+"},
        {0x5D,"Ç"},
        {0x61,@"<"},
        {0x66,"Retroceso"},
        {0x69,"TeclNúm_1"},
        {0x6B,"TeclNúm_4"},
        {0x6C,"TeclNúm_7"},
        {0x70,"TeclNúm_0"},
        {0x71,"TeclNúm_punt"},
        {0x72,"TeclNúm_2"},
        {0x73,"TeclNúm_5"},
        {0x74,"TeclNúm_6"},
        {0x75,"TeclNúm_8"},
        {0x76,"ESC"},
        {0x77,"Bloq Num"},
        {0x78,"F11"},
        {0x79,"TeclNúm_+"},
        {0x7A,"TeclNúm_3"},
        {0x7B,"TeclNúm_-"},
        {0x7C,"TeclNúm_*"},
        {0x7D,"TeclNúm_9"},
        {0x7E,"Bloq Despl"},
        {0x7F,"Print_Lock"},
        {0x83,"F7"},
        {0x86,"Ctrl der"},
        {0x87,"Right_Alt"},
        {0x88,"ImpPnt PetSis"},
        {0x89,"Pausa lnter"},
        {0x8A,"lns"},
        {0x8B,"lnicio"},
        {0x8C,"RePág lnicio"},
        {0x8D,"Supr"},
        {0x8E,"Fin"},
        {0x8F,"AvPág Fin"},
        {0x90,"Flecha arr"},
        {0x91,"Flecha izq"},
        {0x92,"Flecha aba"},
        {0x93,"Flecha der"},
        {0x94,"TeclNúm_/"},
        {0x95,"TeclNúm_Entrar"},
        {0x9C,"Win"},
        {0x9D,"Right_Win"},
        {0x9E,"Menu"}
    };
                    break;
                case "ru":
                    // Russian table: letter keys keep Latin labels, while Space, the modifiers,
                    // the arrows and the keypad keys get Russian names.
                    m_MapSet2ToKbString = new Dictionary<uint, string>()
    {
        {0x01,"F9"},
        {0x02,"F7"},
        {0x03,"F5"},
        {0x04,"F3"},
        {0x05,"F1"},
        {0x06,"F2"},
        {0x07,"F12"},
        {0x09,"F10"},
        {0x0A,"F8"},
        {0x0B,"F6"},
        {0x0C,"F4"},
        {0x0D,"Tab"},
        {0x0E,@"`"},
        {0x11,"Alt"},
        {0x12,"Shift слева"},
        {0x14,"Ctrl слева"},
        {0x15,"Q"},
        {0x16,@"1"},
        {0x1A,"Z"},
        {0x1B,"S"},
        {0x1C,"A"},
        {0x1D,"W"},
        {0x1E,@"2"},
        {0x21,"C"},
        {0x22,"X"},
        {0x23,"D"},
        {0x24,"E"},
        {0x25,@"4"},
        {0x26,@"3"},
        {0x27,@"4"},
        {0x29,"Пробел"},
        {0x2A,"V"},
        {0x2B,"F"},
        {0x2C,"T"},
        {0x2D,"R"},
        {0x2E,@"5"},
        {0x31,"N"},
        {0x32,"B"},
        {0x33,"H"},
        {0x34,"G"},
        {0x35,"Y"},
        {0x36,@"6"},
        {0x3A,"M"},
        {0x3B,"J"},
        {0x3C,"U"},
        {0x3D,@"7"},
        {0x3E,@"8"},
        {0x41,@"<"},
        {0x42,"K"},
        {0x43,"I"},
        {0x44,"O"},
        {0x45,@"0"},
        {0x46,@"9"},
        {0x49,@">"},
        {0x4A,@"?"},
        {0x4B,"L"},
        {0x4C,":"},
        {0x4D,"P"},
        {0x4E,@"-"},
        {0x52,"'"},
        {0x54,"["},
        {0x55,"="},
        {0x58,"Caps_Lock"},
        {0x59,"Shift справа"},
        {0x5A,"Enter"},
        {0x5B,"]"},
        {0x5D,"\\"},
        {0x61,@">"},
        {0x66,"Backspace"},
        {0x69,"Цифр. панель_1"},
        {0x6B,"Цифр. панель_4"},
        {0x6C,"Цифр. панель_7"},
        {0x70,"Цифр. панель_0"},
        {0x71,"Цифр. панель_."},
        {0x72,"Цифр. панель_2"},
        {0x73,"Цифр. панель_5"},
        {0x74,"Цифр. панель_6"},
        {0x75,"Цифр. панель_8"},
        {0x76,"ESC"},
        {0x77,"Num_Lock"},
        {0x78,"F11"},
        {0x79,"Цифр. панель_+"},
        {0x7A,"Цифр. панель_3"},
        {0x7B,"Цифр. панель_-"},
        {0x7C,"Цифр. панель_*"},
        {0x7D,"Цифр. панель_9"},
        {0x7E,"Screen_Lock"},
        {0x7F,"Scroll Lock"},
        {0x83,"F7"},
        {0x86,"Ctrl справа"},
        {0x87,"Alt Gr"},
        {0x88,"PrtScn SysRq"},
        {0x89,"Pause Break"},
        {0x8A,"Insert"},
        {0x8B,"Home"},
        {0x8C,"PaUp Home"},
        {0x8D,"Delete"},
        {0x8E,"End"},
        {0x8F,"PaDn End"},
        {0x90,"ВВЕРХ"},
        {0x91,"ВЛЕВО"},
        {0x92,"ВНИЗ"},
        {0x93,"ВПРАВО"},
        {0x94,"Цифр. панель_/"},
        {0x95,"Цифр_Enter"},
        {0x9C,"Win"},
        {0x9D,"Alt Gr"},
        {0x9E,"Menu"}
    };
                    break;
                case "ko":
                    // Korean table: identical to the default table except for Korean labels at
                    // 0x86 and 0x87 and an extra 0x83 entry.
                    m_MapSet2ToKbString = new Dictionary<uint, string>()
    {
        {0x01,"F9"},
        {0x02,"F7"},
        {0x03,"F5"},
        {0x04,"F3"},
        {0x05,"F1"},
        {0x06,"F2"},
        {0x07,"F12"},
        {0x09,"F10"},
        {0x0A,"F8"},
        {0x0B,"F6"},
        {0x0C,"F4"},
        {0x0D,"Tab"},
        {0x0E,@"`"},
        {0x11,"Left_Alt"},
        {0x12,"Left_Shift"},
        {0x14,"Left_Ctrl"},
        {0x15,"Q"},
        {0x16,@"1"},
        {0x1A,"Z"},
        {0x1B,"S"},
        {0x1C,"A"},
        {0x1D,"W"},
        {0x1E,@"2"},
        {0x21,"C"},
        {0x22,"X"},
        {0x23,"D"},
        {0x24,"E"},
        {0x25,@"4"},
        {0x26,@"3"},
        {0x27,@"4"},
        {0x29,"Space"},
        {0x2A,"V"},
        {0x2B,"F"},
        {0x2C,"T"},
        {0x2D,"R"},
        {0x2E,@"5"},
        {0x31,"N"},
        {0x32,"B"},
        {0x33,"H"},
        {0x34,"G"},
        {0x35,"Y"},
        {0x36,@"6"},
        {0x3A,"M"},
        {0x3B,"J"},
        {0x3C,"U"},
        {0x3D,@"7"},
        {0x3E,@"8"},
        {0x41,@"<"},
        {0x42,"K"},
        {0x43,"I"},
        {0x44,"O"},
        {0x45,@"0"},
        {0x46,@"9"},
        {0x49,@">"},
        {0x4A,@"?"},
        {0x4B,"L"},
        {0x4C,":"},
        {0x4D,"P"},
        {0x4E,@"-"},
        {0x52,@"'"},
        {0x54,"["},
        {0x55,"="},
        {0x58,"Caps_Lock"},
        {0x59,"Right_Shift"},
        {0x5A,"Enter"},
        {0x5B,"]"},
        {0x5D,"\\"},
        {0x61,@"\"},
        {0x66,"Backspace"},
        {0x69,"Numpad_1"},
        {0x6B,"Numpad_4"},
        {0x6C,"Numpad_7"},
        {0x70,"Numpad_0"},
        {0x71,"Numpad_Dot"},
        {0x72,"Numpad_2"},
        {0x73,"Numpad_5"},
        {0x74,"Numpad_6"},
        {0x75,"Numpad_8"},
        {0x76,"ESC"},
        {0x77,"Num_Lock"},
        {0x78,"F11"},
        {0x79,"Numpad_+"},
        {0x7A,"Numpad_3"},
        {0x7B,"Numpad_-"},
        {0x7C,"Numpad_*"},
        {0x7D,"Numpad_9"},
        {0x7E,"Screen_Lock"},
        {0x7F,"Print_Lock"},
        {0x83,"F7"},
        {0x86,"한자"},
        {0x87,"한영"},
        {0x88,"Print_Screen"},
        {0x89,"Pause"},
        {0x8A,"Insert"},
        {0x8B,"Home"},
        {0x8C,"Page_Up"},
        {0x8D,"Delete"},
        {0x8E,"End"},
        {0x8F,"Page_Down"},
        {0x90,"Arrow_Up"},
        {0x91,"Arrow_Left"},
        {0x92,"Arrow_Down"},
        {0x93,"Arrow_Right"},
        {0x94,"Numpad_/"},
        {0x95,"Numpad_Enter"},
        {0x9C,"Win"},
        {0x9D,"Right_Win"},
        {0x9E,"Menu"}
    };
                    break;
                default:
                    // Default table for every language not listed above; it has no 0x83 entry, so
                    // that code labels as empty here while every localized table returns a name
                    // for it.
                    m_MapSet2ToKbString = new Dictionary<uint, string>()
    {
        {0x01,"F9"},
        {0x02,"F7"},
        {0x03,"F5"},
        {0x04,"F3"},
        {0x05,"F1"},
        {0x06,"F2"},
        {0x07,"F12"},
        {0x09,"F10"},
        {0x0A,"F8"},
        {0x0B,"F6"},
        {0x0C,"F4"},
        {0x0D,"Tab"},
        {0x0E,@"`"},
        {0x11,"Left_Alt"},
        {0x12,"Left_Shift"},
        {0x14,"Left_Ctrl"},
        {0x15,"Q"},
        {0x16,@"1"},
        {0x1A,"Z"},
        {0x1B,"S"},
        {0x1C,"A"},
        {0x1D,"W"},
        {0x1E,@"2"},
        {0x21,"C"},
        {0x22,"X"},
        {0x23,"D"},
        {0x24,"E"},
        {0x25,@"4"},
        {0x26,@"3"},
        {0x27,@"4"},
        {0x29,"Space"},
        {0x2A,"V"},
        {0x2B,"F"},
        {0x2C,"T"},
        {0x2D,"R"},
        {0x2E,@"5"},
        {0x31,"N"},
        {0x32,"B"},
        {0x33,"H"},
        {0x34,"G"},
        {0x35,"Y"},
        {0x36,@"6"},
        {0x3A,"M"},
        {0x3B,"J"},
        {0x3C,"U"},
        {0x3D,@"7"},
        {0x3E,@"8"},
        {0x41,@"<"},
        {0x42,"K"},
        {0x43,"I"},
        {0x44,"O"},
        {0x45,@"0"},
        {0x46,@"9"},
        {0x49,@">"},
        {0x4A,@"?"},
        {0x4B,"L"},
        {0x4C,":"},
        {0x4D,"P"},
        {0x4E,@"-"},
        {0x52,@"'"},
        {0x54,"["},
        {0x55,"="},
        {0x58,"Caps_Lock"},
        {0x59,"Right_Shift"},
        {0x5A,"Enter"},
        {0x5B,"]"},
        {0x5D,"\\"},
        {0x61,@"\"},
        {0x66,"Backspace"},
        {0x69,"Numpad_1"},
        {0x6B,"Numpad_4"},
        {0x6C,"Numpad_7"},
        {0x70,"Numpad_0"},
        {0x71,"Numpad_Dot"},
        {0x72,"Numpad_2"},
        {0x73,"Numpad_5"},
        {0x74,"Numpad_6"},
        {0x75,"Numpad_8"},
        {0x76,"ESC"},
        {0x77,"Num_Lock"},
        {0x78,"F11"},
        {0x79,"Numpad_+"},
        {0x7A,"Numpad_3"},
        {0x7B,"Numpad_-"},
        {0x7C,"Numpad_*"},
        {0x7D,"Numpad_9"},
        {0x7E,"Screen_Lock"},
        {0x7F,"Print_Lock"},
        {0x86,"Right_Ctrl"},
        {0x87,"Right_Alt"},
        {0x88,"Print_Screen"},
        {0x89,"Pause"},
        {0x8A,"Insert"},
        {0x8B,"Home"},
        {0x8C,"Page_Up"},
        {0x8D,"Delete"},
        {0x8E,"End"},
        {0x8F,"Page_Down"},
        {0x90,"Arrow_Up"},
        {0x91,"Arrow_Left"},
        {0x92,"Arrow_Down"},
        {0x93,"Arrow_Right"},
        {0x94,"Numpad_/"},
        {0x95,"Numpad_Enter"},
        {0x9C,"Win"},
        {0x9D,"Right_Win"},
        {0x9E,"Menu"}
    };
                    break;
            }

        }

        /// <summary>
        /// Adjusts a set-1 code from MapVirtualKeyEx so extended keys carry 0xE000. Codes that
        /// already have the prefix pass through. Navigation keys and Return get the prefix only
        /// when flag is 1, PrintScreen gets one fixed code, and the browser, media, volume and
        /// keypad-divide keys always get the prefix. Only an exact Keys match counts, so a value
        /// with modifier bits set falls through to the unchanged default.
        /// </summary>
        private uint CheckExtendedBit(Keys input, uint scanCodeSet1, int flag)
        {

            // Any code whose bits from 12 up equal 0xE counts as already prefixed: 0xE01C >> 12 is
            // 0xE and it is returned unchanged, while 0x1C >> 12 is 0 and it goes on to the
            // switch. Without this check a prefixed code would get 0xE000 added a second time,
            // giving 0x1C01C.
            if ((scanCodeSet1 >> 12) == 0xE)
            {
                return scanCodeSet1;
            }
            // Prior and Next are the same Keys values as PageUp and PageDown, so those keys land
            // in the first group.
            switch (input)
            {
                //以下按键在扫描码集1的第八位是1；
                case System.Windows.Forms.Keys.Return:
                case System.Windows.Forms.Keys.Prior:
                case System.Windows.Forms.Keys.Next:
                case System.Windows.Forms.Keys.End:
                case System.Windows.Forms.Keys.Home:
                case System.Windows.Forms.Keys.Left:
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Right:
                case System.Windows.Forms.Keys.Down:
                case System.Windows.Forms.Keys.Insert:
                case System.Windows.Forms.Keys.Delete:
                    // flag alone decides these keys: with flag 1 a mapped code of 0x48 becomes
                    // 0xE048, and with any other flag value it stays 0x48.
                    if (flag == 1)
                    {
                        return scanCodeSet1 + 0xE000;
                    }
                    else
                    {
                        return scanCodeSet1;
                    }
                //以下按键在扫描码集1有Ex码，且高8位为0xE0
                case System.Windows.Forms.Keys.PrintScreen:
                    // PrintScreen ignores the mapped code and always yields 0xE057, whatever flag
                    // is.
                    return 0xE000 + 0x57;

                // These keys get the prefix regardless of flag; because the early return already
                // caught prefixed input, the addition happens at most once.
                case System.Windows.Forms.Keys.Divide:
                case System.Windows.Forms.Keys.BrowserBack:
                case System.Windows.Forms.Keys.BrowserForward:
                case System.Windows.Forms.Keys.BrowserRefresh:
                case System.Windows.Forms.Keys.BrowserStop:
                case System.Windows.Forms.Keys.BrowserSearch:
                case System.Windows.Forms.Keys.BrowserFavorites:
                case System.Windows.Forms.Keys.BrowserHome:
                case System.Windows.Forms.Keys.VolumeMute:
                case System.Windows.Forms.Keys.VolumeDown:
                case System.Windows.Forms.Keys.VolumeUp:
                case System.Windows.Forms.Keys.MediaNextTrack:
                case System.Windows.Forms.Keys.MediaPreviousTrack:
                case System.Windows.Forms.Keys.MediaStop:
                case System.Windows.Forms.Keys.MediaPlayPause:
                    return scanCodeSet1 + 0xE000;
                default:
                    break;
            }
            // All other keys, including any value combined with modifier bits, keep the code
            // MapVirtualKeyEx returned.
            return scanCodeSet1;
        }


        /// <summary>
        /// Gets the set-1 code for a virtual-key value under the calling thread's keyboard layout
        /// (GetKeyboardLayout(0)), then lets CheckExtendedBit settle the 0xE0 prefix. With
        /// MAPVK_VK_TO_VSC_EX the API can already return a prefixed code, and Win32 returns 0 when
        /// the key has no translation.
        /// </summary>
        public uint GetScanCodeSet1(uint KeyValue, int flag)
        {
            //注意windows.Forms.Keys中的keycode最高bit是flag
            uint ScanCodeSet1 = NativeMethods.MapVirtualKeyEx(KeyValue,
                MAPVK_VK_TO_VSC_EX,
                NativeMethods.GetKeyboardLayout(0));
            // Must run after the lookup, because the prefix check works on the layout's mapped
            // code and passes through any code the API has already prefixed.
            ScanCodeSet1 = CheckExtendedBit((Keys)KeyValue, ScanCodeSet1, flag);
            return ScanCodeSet1;
        }

        /// <summary>
        /// The full virtual-key to set-2 path: layout lookup, prefix adjustment, then conversion by
        /// SCC; flag means the same as in CheckExtendedBit.
        /// </summary>
        public uint GetScanCodeSet2(uint KeyValue, int flag)
        {
            return SCC.GetSet2FromSet1(GetScanCodeSet1(KeyValue,flag));
        }

        /// <summary>
        /// Returns the text KeysConverter produces for the raw value, so the result follows the
        /// Keys enum names, not the active keyboard layout or the language table; for example, 65
        /// (Keys.A) gives "A".
        /// </summary>
        public string GetKeyChar(uint KeyValue)
        {
            uint KeyChar = NativeMethods.MapVirtualKeyEx(KeyValue,
                MAPVK_VK_TO_CHAR,
                NativeMethods.GetKeyboardLayout(0));

            // A new converter is made on each call; the value is passed as an int, which
            // KeysConverter reads as a Keys value, modifier bits included.
            KeysConverter KC = new KeysConverter();
            return KC.ConvertToString((int)KeyValue);
        }

        /// <summary>
        /// Label lookup in the table chosen at construction. A code with no entry returns an empty
        /// string instead of throwing: 0x1C gives "A" with the default table and "Q" with the
        /// French one, while 0x08 gives "" in every table.
        /// </summary>
        public string GetKeyString(uint ScanCodeSet2)
        {
            if (m_MapSet2ToKbString.ContainsKey(ScanCodeSet2))
                return m_MapSet2ToKbString[ScanCodeSet2];
            else
                return "";
        }

        /// <summary>
        /// Virtual-key overload: the same path as GetScanCodeSet2, followed by the label lookup. C#
        /// picks this overload only when the first argument's static type is uint; an int variable
        /// or an integer literal goes to the set-1 overload below.
        /// </summary>
        public string GetKeyString(uint KeyValue,int flag)
        {
            return GetKeyString((uint)SCC.GetSet2FromSet1(GetScanCodeSet1(KeyValue,flag)));
        }

        /// <summary>
        /// Set-1 overload: the int is read as a set-1 code and goes straight to SCC, skipping
        /// MapVirtualKeyEx and CheckExtendedBit, so any 0xE0 prefix must already be in the value.
        /// </summary>
        public string GetKeyString(int ScanCodeSet1,int flag)
        {
            return GetKeyString((uint)SCC.GetSet2FromSet1((uint)ScanCodeSet1));
        }

        /// <summary>
        /// Returns a new KeyEventArgs whose key is either e.KeyData unchanged or, when flag is 0,
        /// the numeric-keypad key in the same position as the navigation key. e itself is not
        /// modified, and Handled or SuppressKeyPress set on it is not copied to the result.
        /// </summary>
        public KeyEventArgs TranslateExtendKeyToNumPadKeys(KeyEventArgs e, int flag)
        {
            // Starts from the incoming key data, modifiers included, so any key not matched below
            // passes through as it is.
            Keys tempKey = e.KeyData;
            if (flag == 0) /// NumLock, CapsLock Off
            {
                // Matching is on KeyData, so only a bare key converts: Home becomes NumPad7, while
                // Shift+Home matches no case and comes back as Shift+Home. Delete maps to
                // Keys.Decimal, the keypad decimal key.
                switch (e.KeyData)
                {
                    case Keys.PageUp:
                        tempKey = Keys.NumPad9;
                        break;
                    case Keys.PageDown:
                        tempKey = Keys.NumPad3;
                        break;
                    case Keys.Home:
                        tempKey = Keys.NumPad7;
                        break;
                    case Keys.End:
                        tempKey = Keys.NumPad1;
                        break;
                    case Keys.Insert:
                        tempKey = Keys.NumPad0;
                        break;
                    case Keys.Delete:
                        tempKey = Keys.Decimal;
                        break;
                    case Keys.Up:
                        tempKey = Keys.NumPad8;
                        break;
                    case Keys.Down:
                        tempKey = Keys.NumPad2;
                        break;
                    case Keys.Left:
                        tempKey = Keys.NumPad4;
                        break;
                    case Keys.Right:
                        tempKey = Keys.NumPad6;
                        break;
                    default:
                        break;
                }

            }
            /// NumLock: On => use keycode of extended key
            /// Numlock: Off, Touch on arrow key => keycode is converted to numeral key
            /// CapsLock: On => use keycode of extended key
            KeyEventArgs e1 = new KeyEventArgs(tempKey);
            // The result is built from the key data alone, so its KeyCode and Modifiers are
            // derived from tempKey.
            return e1;
        }


    }
}
