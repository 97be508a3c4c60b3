/*
 * Translates fixed UI strings, keyed by their exact English text, into the language currently set
 * in GameSettings. The table is built once in the constructor, while the language is read on every
 * Translate call, so a language change affects the next lookup without rebuilding anything.
 */
using System.Collections.Generic;

namespace Assets.Scripts.App.Localisation
{
    public class StringLocaliser
    {
        private Dictionary<string, Translation> _translations;
        private GameSettings _settings;

        public StringLocaliser(GameSettings gameSettings)
        {
            // Each Translation takes French, German, Spanish, Russian and Portuguese in that
            // order. English has no column because the key is the English text.
            _translations = new Dictionary<string, Translation>
            {
                {"Press any button", new Translation("Appuyez sur un touche", "Beliebige Taste drücken", "Pulsa cualquier botón", "Нажмите любую кнопка", "Aperte qualquer botão")},
                {"Continue", new Translation("Continuer", "Fortfahren", "Continuar", "Продолжить", "Continuar")},
                {"New Game", new Translation("Nouvelle partie", "Neues Spiel", "Nueva partida", "Новая игра", "Novo jogo")},
                {"Credits", new Translation("Crédits", "Mitwirkende", "Créditos", "Разработчики", "Créditos")},
                {"Quit", new Translation("Quitter", "Beenden", "Salir", "Выход", "Sair")},
                {"Change Profile", new Translation("Changer de Profil", "Profil Wechseln", "Cambiar perfil", "Изменить Профиль", "alterar perfil")},
                {"Options", new Translation("Options", "Optionen", "Opciones", "Параметры", "Opções")},
                {"Subtitles", new Translation("Sous-titres", "Untertitel", "Subtítulos", "Субтитры", "Legendas")},
                {"Music", new Translation("Musique", "Musik", "Música", "Музыка", "Música")},
                {"Voice", new Translation("Voix", "Stimme", "Voz", "Голос", "Voz")},
                {"SFX", new Translation("Effets sonores", "Geräusche", "Efectos", "Эффекты", "Efeitos sonoros")},
                {"Back", new Translation("Retour", "Zurückgehen", "Volver", "Вернуться", "Voltar")},
                {"Language", new Translation("Langue", "Sprache", "Idioma", "Язык", "Idioma")},
                {"OK", new Translation("D'accord", "Okay", "Vale", "так", "Certo")},
                {"You have been signed out of your profile. The game will now return to the main menu.", new Translation("Votre profil a été déconnecté. Le jeu va retourner au menu principal.", "Dein Profil wurde abgemeldet. Du kehrst nun zum Hauptmenü zurück.", "Has salido de tu perfil. El juego volverá al menú principal.", "Вы вышли из своей учетной записи. Игра вернется в главное меню.", "Você saiu de seu perfil. O jogo agora voltará ao menu principal.")}
            };
            _settings = gameSettings;
        }

        /// <summary>
        /// Returns the input unchanged when there are no settings, when the key is missing, for
        /// English and for any unlisted language. Lookups are exact and case-sensitive, so "Quit"
        /// in French gives "Quitter" but "quit" stays "quit".
        /// </summary>
        public string Translate(string str)
        {
            if (_settings == null)
            {
                return str;
            }

            Language currentLanguage = _settings.CurrentLanguage;

            Translation translation;
            if (!_translations.TryGetValue(str, out translation))
                return str;

            switch (currentLanguage)
            {
                case Language.English:
                    return str;
                case Language.French:
                    return translation.French;
                case Language.Spanish:
                    return translation.Spanish;
                case Language.Portuguese:
                    return translation.Portuguese;
                case Language.German:
                    return translation.German;
                case Language.Russian:
                    return translation.Russian;
                default:
                    return str;
            }
        }
    }
}
