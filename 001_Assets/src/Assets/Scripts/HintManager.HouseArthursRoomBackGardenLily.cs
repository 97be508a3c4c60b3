/*
 * Chooses the three hint strings to hand to SetHints from the puzzle progress flags on
 * GameProgress.current and the language in _settings.CurrentLanguage. Each of the three methods
 * first walks the same six-stage else-if chain over five progress flags. Inside the chosen stage,
 * a second chain on the language makes one SetHints call whose three strings go from a vague
 * prompt to the exact action. The three methods have the same conditions, stage order and strings,
 * so a change to any stage has to be repeated in all three to keep them giving the same hints for
 * the same flags. The code only reads the flags and the language setting and writes neither.
 */
using UnityEngine;
using UnityEngine.UI;
using Pewter.Core.Messaging;
using Zenject;
using Assets.Scripts.App;
using Corale.Colore.Core;

public partial class HintManager : MonoBehaviour, IMessageSubscriber
{
    #region LILY's Hints
    /// <summary>
    /// Tests the stage branches top to bottom and stops at the first match. Together they cover
    /// every combination of the five progress flags, so a stage is always chosen, and each later
    /// branch only sees the states the earlier ones let through. The language test inside the
    /// chosen stage then decides whether SetHints runs at all.
    /// </summary>
    void InHouseLily()
    {
        // Stage 1 takes every save where the machine is untested, whatever the teddy and note
        // flags hold. For example, gotNote true with lilyTestedShedMachine false still gets the
        // shed hints, and every branch below can rely on the machine being tested.
        if (!GameProgress.current.lilyTestedShedMachine)
        {
            // The language chain handles six values and has no final else. If CurrentLanguage
            // holds any other value, no block matches and SetHints is not called, so the method
            // changes nothing for that call.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The three strings go from a vague prompt to the exact action. Every language
                // block passes them in that same order, so a new translation must keep the order
                // to line up with the other languages.
                SetHints("Where was Dad?",
                        "Maybe he was looking for grandad in the shed?",
                        "Inspect the machine in the shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                // Each language has its own literal SetHints call rather than a table lookup.
                // Adding a language means one more else-if in each of the six stages, in all three
                // methods.
                SetHints("Où est papa?",
                        "Il est peut - être allé chercher papy dans le cabanon.",
                        "Examinez la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                // CurrentLanguage is read afresh for every comparison, so the text follows
                // whatever the setting holds at the moment this method runs; nothing is cached
                // between calls.
                SetHints("Wo war Dad?",
                        "Vielleicht suchte er im Schuppen nach Großvater?",
                        "Inspiziere die Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("¿Dónde estaba papá?",
                        "¿Estaría buscando al abuelo en el cobertizo?",
                        "Inspecciona la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                // The Cyrillic literals rely on the source file being saved in an encoding that
                // keeps them intact, such as UTF-8, since the compiler reads string literals
                // exactly as they are stored.
                SetHints("Где же папа?",
                        "Может, он искал дедушку в сарае?",
                        "Осмотрите машину в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                // Portuguese is the last language tried in each stage. Each test compares against
                // a different value, so the order of these tests does not change which text wins.
                SetHints("Onde meu pai estava?",
                        "Talvez ele estivesse procurando o vovô no galpão?",
                        "Inspecione a máquina no galpão.");
            }
        }

        //hint 2 
        else if (GameProgress.current.lilyTestedShedMachine && !GameProgress.current.gotTeddy && !GameProgress.current.usedTeddy)
        {
            // Stage 2 needs the machine tested with gotTeddy and usedTeddy both false. A save
            // where the bear was used but gotTeddy is false fails this test and drops through to
            // the note stages instead of getting the pick-up-the-bear hints again.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The bear's English name here also appears in the second hint of the final stage,
                // so a rename has to touch both strings in each of the three methods.
                SetHints("I needed someone to test the machine with!",
                        "Maybe Sir Fuzzle Puff was around?",
                        "Grab Sir Fuzzle Puff in Arthur's room.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois tester la machine sur quelque chose.",
                        "Peut - être que Sir Fuzzle Puff est dans le coin ?",
                        "Prenez Sir Fuzzle Puff dans la chambre d'Arthur.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich brauchte jemanden, um die Maschine zu testen!",
                        "Vielleicht war Sir Fuzzle Puff in der Nähe?",
                        "Hol Sir Fuzzle Puff aus Arthurs Zimmer.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                // Spanish gives the bear its own translated name, and the Spanish final stage uses
                // the same name. Renaming it means editing both Spanish strings in each method.
                SetHints("¡Necesitaba a alguien con quien probar la máquina!",
                        "¿Puede que Don Mimosín estuviera por aquí?",
                        "Ve a buscar a Don Mimosín a la habitación de Arthur.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мне нужен кто - то для проверки машины!",
                        "Может, сэр Фаззлпафф поможет?",
                        "Принесите сэра Фаззлпаффа из комнаты Артура");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu precisava de algo para poder testar na máquina!",
                        "Será que o Sir Fofo está por aqui?",
                        " Pegue o Sir Fofo Almofadinha no quarto do Arthur.");
            }
        }

        //hint3 - has teddy
        else if (GameProgress.current.lilyTestedShedMachine && GameProgress.current.gotTeddy)
        {
            // Stage 3 is tested before the note stages and does not look at usedTeddy or the note
            // flags, so whenever the machine is tested and gotTeddy is true this stage wins. For
            // example, tested, gotTeddy and usedNote all true still give the bear hints.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The stages after this one can only be reached while gotTeddy is false.
                SetHints("I had my test subject. Now to use him.",
                        "Only one way to test the machine with the bear.",
                        "Use the bear on the machine in the Shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("J'ai mon cobaye.",
                        "Il n'y a qu'une façon de tester la machine avec l'ours.",
                        "Utilisez l'ours avec la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Jetzt hatte ich mein Testobjekt und musste es nur noch einsetzen.",
                        "Es gab nur einen Weg, die Maschine mit dem Bären zu testen.",
                        "Platziere den Bären in der Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía a mi sujeto de pruebas.Era hora de usarlo.",
                        "Solo hay una forma de probar la máquina con el osito.",
                        "Usa el osito en la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Теперь у меня есть подопытный мишка.За дело!",
                        "Есть только один способ проверить машину медведем",
                        "Примените медведя к машине в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Consegui minha cobaia.Agora devo usá - lo.",
                        "Só há uma forma de testar a máquina com o urso.",
                        "Use o urso na máquina no galpão.");
            }
        }

        //hint 4 - has used teddy
        else if (GameProgress.current.usedTeddy && !GameProgress.current.gotNote && !GameProgress.current.usedNote)
        {
            // By the time stage 4 is tested, the machine is known to be tested and gotTeddy is
            // false. Stage 2 already took the case with usedTeddy false, so usedTeddy is true
            // here, and in practice this stage is picked by both note flags being false.
            if (_settings.CurrentLanguage == Language.English)
            {
                // Trace: tested true, gotTeddy false, usedTeddy true, gotNote false and usedNote
                // false fails stages 1 to 3 and matches here, giving the pick-up-the-paper hints.
                SetHints("I had to leave a note for Dad.",
                         "First I'd need some paper.",
                         "Pick up the piece of paper in the Shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois laisser un message pour papa.",
                         "Il me faut d'abord du papier.",
                         "Prenez un bout de papier dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich musste eine Nachricht für Dad hinterlassen.",
                         "Zuerst brauchte ich ein Blatt Papier.",
                         "Heb das Stück Papier im Schuppen auf.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía que dejar una nota para papá.",
                         "Antes necesitaría algo de papel.",
                         "Coge un trozo de papel del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Надо оставить папе записку",
                         "Для начала мне необходима бумага",
                         "Возьмите лист бумаги в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que deixar um recado para meu pai.",
                         "Primeiro, precisaria de papel.",
                         "Pegue um pedaço de papel no galpão.");
            }
        }

        //hint 5 - note done
        else if (GameProgress.current.gotNote && !GameProgress.current.usedNote && GameProgress.current.lilyTestedShedMachine)
        {
            // Stage 5 takes a held but unused note. Its lilyTestedShedMachine test is already
            // settled by stage 1, so gotNote true with usedNote false decides it. Example: tested
            // T, gotTeddy F, usedTeddy T, gotNote T, usedNote F fails stages 2 to 4 and lands
            // here.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had the note. Now I needed somewhere to leave it.",
                         "It had to go on something...or someone?",
                         "Use the note on Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                // Dougal is written unchanged in the English, French, German, Spanish and
                // Portuguese third hints, so renaming him is a plain text replacement in those
                // strings.
                SetHints("J'ai écrit un message. Je dois trouver où le laisser.",
                         "Je dois le mettre sur quelque chose... ou quelqu'un.",
                         "Mettez le message sur Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich hatte die Nachricht. Jetzt musste ich sie irgendwo hinterlegen.",
                         "Ich musste sie irgendwo ... oder auf irgendjemandem hinterlassen",
                         "Hinterlasse die Nachricht bei Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía la nota. Ahora tenía que dejarla en algún sitio.",
                         "Tendría que pegarla en algo... ¿o alguien?",
                         "Usa la nota en Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                // Russian declines the character name into the dative case here, so this string is
                // not a plain copy of the English name and needs its own edit if the name changes.
                SetHints("Записка готова. Теперь надо ее где-то оставить",
                         "Надо оставить ее на чем-то… или на ком-то?",
                         "Примените записку к Дугалу");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Escrevi o recado. Agora eu precisava de um lugar para deixar.",
                         "Ela tinha que ficar em algum lugar... ou alguém?",
                         "Use o recado em Dougal.");
            }
        }

        //hint6 - final hint bye bye
        else if (GameProgress.current.usedNote)
        {
            // Stage 6 is decided by usedNote alone and is the last branch. Any tested save with
            // gotTeddy false, usedTeddy true and usedNote true ends here, even if gotNote is still
            // true, because stage 5 requires usedNote false.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The note was ready, the machine was tested, I was ready to go!",
                       "Only one way to follow Dad, Grandad and Sir Fuzzle Puff.",
                       "Enter the machine in the shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Le message est prêt, la machine est prête, je peux y aller\u00A0!",
                       "Il n'y a qu'une façon de suivre papa, papy et Sir Fuzzle Puff.",
                       "Entrez dans la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Die Nachricht war fertig, die Maschine getestet, ich war bereit!",
                       "Es gab nur einen Weg, Dad, Großvater und Sir Fuzzle Puff zu folgen.",
                       "Betritt die Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La nota estaba lista y la máquina había sido comprobada; ¡estaba preparada para el viaje!",
                       "Solo había una forma de seguir a papá, al abuelo y a Don Mimosín.",
                       "Entra en la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Записка написана, машина протестирована, и я готова отправиться в путь!",
                       "Вперед, вслед за папой, дедушкой и сэром Фаззлпаффом",
                       "Войдите в машину в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O recado já estava pronto e a máquina já tinha sido testada, eu estava preparada!",
                       "Só há uma forma de seguir meu pai, o vovô e o Sir Fofo.",
                       "Entre na máquina no galpão.");
            }
        }
    }
    #endregion LILY's Hints

    #region ArthursRoom Hints
    /// <summary>
    /// The body matches InHouseLily stage for stage and string for string. A wording or condition
    /// change made there must be copied here and into InBackGardenLily, or the three methods will
    /// give different hints for the same flags.
    /// </summary>
    void InArthursRoomLily()
    {
        // Trace for a fresh save with all five flags false: this test matches first, and with
        // English selected SetHints receives the three shed-machine strings.
        if (!GameProgress.current.lilyTestedShedMachine)
        {
            // The other five language blocks of stage 1 pass the same three hints translated, in
            // the same vague-to-exact order.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("Where was Dad?",
                        "Maybe he was looking for grandad in the shed?",
                        "Inspect the machine in the shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Où est papa?",
                        "Il est peut - être allé chercher papy dans le cabanon.",
                        "Examinez la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Wo war Dad?",
                        "Vielleicht suchte er im Schuppen nach Großvater?",
                        "Inspiziere die Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("¿Dónde estaba papá?",
                        "¿Estaría buscando al abuelo en el cobertizo?",
                        "Inspecciona la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Где же папа?",
                        "Может, он искал дедушку в сарае?",
                        "Осмотрите машину в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Onde meu pai estava?",
                        "Talvez ele estivesse procurando o vovô no galpão?",
                        "Inspecione a máquina no galpão.");
            }
        }

        //hint 2 
        else if (GameProgress.current.lilyTestedShedMachine && !GameProgress.current.gotTeddy && !GameProgress.current.usedTeddy)
        {
            // Trace: tested true, gotTeddy false and usedTeddy false match here whatever the note
            // flags hold. The note flags are ignored until the bear has been used, so a save
            // already holding the note but not the bear still gets the bear hints.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I needed someone to test the machine with!",
                        "Maybe Sir Fuzzle Puff was around?",
                        "Grab Sir Fuzzle Puff in Arthur's room.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois tester la machine sur quelque chose.",
                        "Peut - être que Sir Fuzzle Puff est dans le coin ?",
                        "Prenez Sir Fuzzle Puff dans la chambre d'Arthur.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich brauchte jemanden, um die Maschine zu testen!",
                        "Vielleicht war Sir Fuzzle Puff in der Nähe?",
                        "Hol Sir Fuzzle Puff aus Arthurs Zimmer.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("¡Necesitaba a alguien con quien probar la máquina!",
                        "¿Puede que Don Mimosín estuviera por aquí?",
                        "Ve a buscar a Don Mimosín a la habitación de Arthur.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мне нужен кто - то для проверки машины!",
                        "Может, сэр Фаззлпафф поможет?",
                        "Принесите сэра Фаззлпаффа из комнаты Артура");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu precisava de algo para poder testar na máquina!",
                        "Será que o Sir Fofo está por aqui?",
                        " Pegue o Sir Fofo Almofadinha no quarto do Arthur.");
            }
        }

        //hint3 - has teddy
        else if (GameProgress.current.lilyTestedShedMachine && GameProgress.current.gotTeddy)
        {
            // Trace: tested true and gotTeddy true match here even when usedTeddy is also true.
            // Only gotTeddy being false lets the chain go on to the note stages.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had my test subject. Now to use him.",
                        "Only one way to test the machine with the bear.",
                        "Use the bear on the machine in the Shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("J'ai mon cobaye.",
                        "Il n'y a qu'une façon de tester la machine avec l'ours.",
                        "Utilisez l'ours avec la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Jetzt hatte ich mein Testobjekt und musste es nur noch einsetzen.",
                        "Es gab nur einen Weg, die Maschine mit dem Bären zu testen.",
                        "Platziere den Bären in der Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía a mi sujeto de pruebas.Era hora de usarlo.",
                        "Solo hay una forma de probar la máquina con el osito.",
                        "Usa el osito en la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Теперь у меня есть подопытный мишка.За дело!",
                        "Есть только один способ проверить машину медведем",
                        "Примените медведя к машине в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Consegui minha cobaia.Agora devo usá - lo.",
                        "Só há uma forma de testar a máquina com o urso.",
                        "Use o urso na máquina no galpão.");
            }
        }

        //hint 4 - has used teddy
        else if (GameProgress.current.usedTeddy && !GameProgress.current.gotNote && !GameProgress.current.usedNote)
        {
            // Trace: tested and usedTeddy true, with gotTeddy, gotNote and usedNote false, matches
            // here. This method only reads the flags, so the hint moves to the next stage only
            // once gotNote is true before a later call.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had to leave a note for Dad.",
                         "First I'd need some paper.",
                         "Pick up the piece of paper in the Shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois laisser un message pour papa.",
                         "Il me faut d'abord du papier.",
                         "Prenez un bout de papier dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich musste eine Nachricht für Dad hinterlassen.",
                         "Zuerst brauchte ich ein Blatt Papier.",
                         "Heb das Stück Papier im Schuppen auf.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía que dejar una nota para papá.",
                         "Antes necesitaría algo de papel.",
                         "Coge un trozo de papel del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Надо оставить папе записку",
                         "Для начала мне необходима бумага",
                         "Возьмите лист бумаги в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que deixar um recado para meu pai.",
                         "Primeiro, precisaria de papel.",
                         "Pegue um pedaço de papel no galpão.");
            }
        }

        //hint 5 - note done
        else if (GameProgress.current.gotNote && !GameProgress.current.usedNote && GameProgress.current.lilyTestedShedMachine)
        {
            // Trace: gotNote true and usedNote false, with the bear used and gotTeddy false, lands
            // here. If gotTeddy were still true, stage 3 would have matched first.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had the note. Now I needed somewhere to leave it.",
                         "It had to go on something...or someone?",
                         "Use the note on Dougal." );
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("J'ai écrit un message. Je dois trouver où le laisser.",
                         "Je dois le mettre sur quelque chose... ou quelqu'un.",
                         "Mettez le message sur Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich hatte die Nachricht. Jetzt musste ich sie irgendwo hinterlegen.",
                         "Ich musste sie irgendwo ... oder auf irgendjemandem hinterlassen",
                         "Hinterlasse die Nachricht bei Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía la nota. Ahora tenía que dejarla en algún sitio.",
                         "Tendría que pegarla en algo... ¿o alguien?",
                         "Usa la nota en Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Записка готова. Теперь надо ее где-то оставить",
                         "Надо оставить ее на чем-то… или на ком-то?",
                         "Примените записку к Дугалу");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Escrevi o recado. Agora eu precisava de um lugar para deixar.",
                         "Ela tinha que ficar em algum lugar... ou alguém?",
                         "Use o recado em Dougal.");
            }
        }

        //hint6 - final hint bye bye
        else if (GameProgress.current.usedNote)
        {
            // Trace: tested, usedTeddy and usedNote true with gotTeddy false reaches this stage.
            // The same save with usedTeddy false would stop at stage 2 instead.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The note was ready, the machine was tested, I was ready to go!",
                       "Only one way to follow Dad, Grandad and Sir Fuzzle Puff.",
                       "Enter the machine in the shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Le message est prêt, la machine est prête, je peux y aller\u00A0!",
                       "Il n'y a qu'une façon de suivre papa, papy et Sir Fuzzle Puff.",
                       "Entrez dans la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Die Nachricht war fertig, die Maschine getestet, ich war bereit!",
                       "Es gab nur einen Weg, Dad, Großvater und Sir Fuzzle Puff zu folgen.",
                       "Betritt die Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La nota estaba lista y la máquina había sido comprobada; ¡estaba preparada para el viaje!",
                       "Solo había una forma de seguir a papá, al abuelo y a Don Mimosín.",
                       "Entra en la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Записка написана, машина протестирована, и я готова отправиться в путь!",
                       "Вперед, вслед за папой, дедушкой и сэром Фаззлпаффом",
                       "Войдите в машину в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O recado já estava pronto e a máquina já tinha sido testada, eu estava preparada!",
                       "Só há uma forma de seguir meu pai, o vovô e o Sir Fofo.",
                       "Entre na máquina no galpão.");
            }
        }
    }
    #endregion ArthursRoom hints

    #region BackGarden Lily Hints
    /// <summary>
    /// This is the third copy of the same chain, with no shared helper. Each stage condition
    /// therefore exists three times, and a change to the stage order must be repeated in each
    /// method to keep all three giving the same hints for the same flags.
    /// </summary>
    void InBackGardenLily()
    {
        // A save with lilyTestedShedMachine false and usedNote true still lands here, because the
        // untested check runs before any note check.
        if (!GameProgress.current.lilyTestedShedMachine)
        {
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("Where was Dad?",
                        "Maybe he was looking for grandad in the shed?",
                        "Inspect the machine in the shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Où est papa?",
                        "Il est peut - être allé chercher papy dans le cabanon.",
                        "Examinez la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Wo war Dad?",
                        "Vielleicht suchte er im Schuppen nach Großvater?",
                        "Inspiziere die Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("¿Dónde estaba papá?",
                        "¿Estaría buscando al abuelo en el cobertizo?",
                        "Inspecciona la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Где же папа?",
                        "Может, он искал дедушку в сарае?",
                        "Осмотрите машину в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Onde meu pai estava?",
                        "Talvez ele estivesse procurando o vovô no galpão?",
                        "Inspecione a máquina no galpão.");
            }
        }

        //hint 2 
        else if (GameProgress.current.lilyTestedShedMachine && !GameProgress.current.gotTeddy && !GameProgress.current.usedTeddy)
        {
            // The bear's name appears in all six strings of the second hint. It stays in English
            // in three of them and takes localized forms in the Spanish, Russian and Portuguese
            // ones, so a rename touches each.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I needed someone to test the machine with!",
                        "Maybe Sir Fuzzle Puff was around?",
                        "Grab Sir Fuzzle Puff in Arthur's room.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois tester la machine sur quelque chose.",
                        "Peut - être que Sir Fuzzle Puff est dans le coin ?",
                        "Prenez Sir Fuzzle Puff dans la chambre d'Arthur.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich brauchte jemanden, um die Maschine zu testen!",
                        "Vielleicht war Sir Fuzzle Puff in der Nähe?",
                        "Hol Sir Fuzzle Puff aus Arthurs Zimmer.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("¡Necesitaba a alguien con quien probar la máquina!",
                        "¿Puede que Don Mimosín estuviera por aquí?",
                        "Ve a buscar a Don Mimosín a la habitación de Arthur.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мне нужен кто - то для проверки машины!",
                        "Может, сэр Фаззлпафф поможет?",
                        "Принесите сэра Фаззлпаффа из комнаты Артура");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu precisava de algo para poder testar na máquina!",
                        "Será que o Sir Fofo está por aqui?",
                        " Pegue o Sir Fofo Almofadinha no quarto do Arthur.");
            }
        }

        //hint3 - has teddy
        else if (GameProgress.current.lilyTestedShedMachine && GameProgress.current.gotTeddy)
        {
            // Trace: tested true, gotTeddy true and usedTeddy false match stage 3. The same save
            // with gotTeddy false and usedTeddy false would have stopped one stage earlier.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had my test subject. Now to use him.",
                        "Only one way to test the machine with the bear.",
                        "Use the bear on the machine in the Shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("J'ai mon cobaye.",
                        "Il n'y a qu'une façon de tester la machine avec l'ours.",
                        "Utilisez l'ours avec la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Jetzt hatte ich mein Testobjekt und musste es nur noch einsetzen.",
                        "Es gab nur einen Weg, die Maschine mit dem Bären zu testen.",
                        "Platziere den Bären in der Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía a mi sujeto de pruebas.Era hora de usarlo.",
                        "Solo hay una forma de probar la máquina con el osito.",
                        "Usa el osito en la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Теперь у меня есть подопытный мишка.За дело!",
                        "Есть только один способ проверить машину медведем",
                        "Примените медведя к машине в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Consegui minha cobaia.Agora devo usá - lo.",
                        "Só há uma forma de testar a máquina com o urso.",
                        "Use o urso na máquina no galpão.");
            }
        }

        //hint 4 - has used teddy
        else if (GameProgress.current.usedTeddy && !GameProgress.current.gotNote && !GameProgress.current.usedNote)
        {
            // With both note flags false and the bear used, the paper stage is picked. gotNote
            // true moves the save to stage 5, and usedNote true skips straight to stage 6 even if
            // gotNote never became true.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had to leave a note for Dad.",
                         "First I'd need some paper.",
                         "Pick up the piece of paper in the Shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois laisser un message pour papa.",
                         "Il me faut d'abord du papier.",
                         "Prenez un bout de papier dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich musste eine Nachricht für Dad hinterlassen.",
                         "Zuerst brauchte ich ein Blatt Papier.",
                         "Heb das Stück Papier im Schuppen auf.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía que dejar una nota para papá.",
                         "Antes necesitaría algo de papel.",
                         "Coge un trozo de papel del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Надо оставить папе записку",
                         "Для начала мне необходима бумага",
                         "Возьмите лист бумаги в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que deixar um recado para meu pai.",
                         "Primeiro, precisaria de papel.",
                         "Pegue um pedaço de papel no galpão.");
            }
        }

        //hint 5 - note done
        else if (GameProgress.current.gotNote && !GameProgress.current.usedNote && GameProgress.current.lilyTestedShedMachine)
        {
            // Holding the unused note is what selects this stage. The first two strings keep the
            // target vague, and only the third names who the note goes on.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had the note. Now I needed somewhere to leave it.",
                         "It had to go on something...or someone?",
                         "Use the note on Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("J'ai écrit un message. Je dois trouver où le laisser.",
                         "Je dois le mettre sur quelque chose... ou quelqu'un.",
                         "Mettez le message sur Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich hatte die Nachricht. Jetzt musste ich sie irgendwo hinterlegen.",
                         "Ich musste sie irgendwo ... oder auf irgendjemandem hinterlassen",
                         "Hinterlasse die Nachricht bei Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía la nota. Ahora tenía que dejarla en algún sitio.",
                         "Tendría que pegarla en algo... ¿o alguien?",
                         "Usa la nota en Dougal.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Записка готова. Теперь надо ее где-то оставить",
                         "Надо оставить ее на чем-то… или на ком-то?",
                         "Примените записку к Дугалу");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Escrevi o recado. Agora eu precisava de um lugar para deixar.",
                         "Ela tinha que ficar em algum lugar... ou alguém?",
                         "Use o recado em Dougal.");
            }
        }

        //hint6 - final hint bye bye
        else if (GameProgress.current.usedNote)
        {
            // This is the last branch of the chain, so any flag set that reaches it has already
            // failed every earlier test. Because the chain covers all combinations, the method
            // never ends without a stage being picked, only, at most, without a language match.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The note was ready, the machine was tested, I was ready to go!",
                       "Only one way to follow Dad, Grandad and Sir Fuzzle Puff.",
                       "Enter the machine in the shed.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Le message est prêt, la machine est prête, je peux y aller\u00A0!",
                       "Il n'y a qu'une façon de suivre papa, papy et Sir Fuzzle Puff.",
                       "Entrez dans la machine dans le cabanon.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Die Nachricht war fertig, die Maschine getestet, ich war bereit!",
                       "Es gab nur einen Weg, Dad, Großvater und Sir Fuzzle Puff zu folgen.",
                       "Betritt die Maschine im Schuppen.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La nota estaba lista y la máquina había sido comprobada; ¡estaba preparada para el viaje!",
                       "Solo había una forma de seguir a papá, al abuelo y a Don Mimosín.",
                       "Entra en la máquina del cobertizo.");
            }

            else if (_settings.CurrentLanguage == Language.Russian)
            {
                // The Russian final hint names the bear in the same transliterated form as Russian
                // stage 2, so the two strings must change together.
                SetHints("Записка написана, машина протестирована, и я готова отправиться в путь!",
                       "Вперед, вслед за папой, дедушкой и сэром Фаззлпаффом",
                       "Войдите в машину в сарае");
            }

            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O recado já estava pronto e a máquina já tinha sido testada, eu estava preparada!",
                       "Só há uma forma de seguir meu pai, o vovô e o Sir Fofo.",
                       "Entre na máquina no galpão.");
            }
        }
    }
    #endregion BackGarden Hints
}
