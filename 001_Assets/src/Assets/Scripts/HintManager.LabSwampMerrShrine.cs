/*
 * Picks the hint lines shown in the lab, outside the lab, at the swamp bridge puzzle, in the Merr
 * area and in the shrine. It reads story flags from the shared GameProgress.current object and the
 * chosen language from _settings.CurrentLanguage. Each method first narrows the story state to a
 * stage through a chain of flag tests, then picks one of six translations and passes three strings
 * to SetHints. The methods take no arguments and return nothing, so everything they use comes from
 * that progress object and the settings field, and the SetHints call is their only effect. The
 * outside-lab and swamp bridge methods skip the flag tests and go by the language alone.
 */
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using UnityEngine;
using Zenject;

/// <summary>
/// Manages some basic hinting for the game.
/// </summary>
public partial class HintManager : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Update the hint text when in the lab.
    /// </summary>
    private void InLab()
    {
        // The opening lab stage needs all four lab flags to be false: the key is not held, the
        // door is shut, and the key sits in neither the blue nor the orange slot. On a first visit
        // with every flag false, this branch sets the hints that send the player to look through
        // Arthur's belongings.
        if (!GameProgress.current.hasLabDoorKey && !GameProgress.current.labDoorOpen && !GameProgress.current.labDoorKeyInBlueSlot && !GameProgress.current.labDoorKeyInOrangeSlot)
        {
            // Every stage picks its text through the same ladder of equality tests on
            // _settings.CurrentLanguage, in the order English, French, German, Spanish, Russian,
            // Portuguese. There is no final else, so for any other language value SetHints is not
            // called and whatever hints were set before stay in place.
            if (_settings.CurrentLanguage == Language.English)
            {
                // Each SetHints call in these methods passes three strings. Read across the
                // English calls, they go from a loose thought, to a nudge, to a plain instruction,
                // so any translation added here should keep three strings in that order.
                SetHints("This room had lots of things to check out.", "Was that my father's belongings in the corner?", "Look through Arthur's belongings.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Il y a beaucoup de choses dans cette pièce.", "S'agit-il des affaires de mon père dans le coin\u00A0?", "Examinez les affaires d'Arthur.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("In dem Raum gab es viele interessante Dinge.", "Waren das da in der Ecke die Sachen meines Vaters?", "Durchsuche Arthurs Habseligkeiten.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Esta habitación tenía muchas cosas que había que comprobar.", "¿Eso de la esquina eran las pertenencias de mi padre?", "Busca entre las pertenencias de Arthur.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("В комнате – множество презанятных вещей.", "Там, в углу, вещи моего отца ? ", "Осмотрите вещи Артура");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Tem coisas demais nesse lugar.", "Aquilo ali no canto são as coisas do meu pai?", "Vasculhe os pertences do Arthur.");
            }
        }
        else if (GameProgress.current.hasLabDoorKey || (!GameProgress.current.labDoorKeyInBlueSlot && !GameProgress.current.labDoorKeyInOrangeSlot))
        {
            // The else-if above runs only when the opening stage failed, and it lets the code in
            // when the key is held or when it sits in neither slot. This inner test then drops the
            // open-door case, leaving it to the block after the chain. Worked case: key held, door
            // shut and both slots empty gives the orange-then-blue slot hints. Key in the blue
            // slot, not held, door shut makes the else-if false and the final block false too, so
            // no SetHints call happens and the earlier hints remain.
            if (!GameProgress.current.labDoorOpen)
            {
                if (_settings.CurrentLanguage == Language.English)
                {
                    // The English third hint spells out the order the slot puzzle needs: the orb
                    // goes in orange first, then moves quickly to blue.
                    SetHints("I needed to power the lab to open the door.", "There must be a trick with the blue and orange slots.",
                        "Place the orb in the orange slot, and then quickly take it out and place it in the blue slot.");
                }
                else if (_settings.CurrentLanguage == Language.French)
                {
                    SetHints("Je dois alimenter le laboratoire pour ouvrir la porte.", "Les encoches bleue et orange doivent servir à quelque chose.", "Mettez la sphère dans l'encoche orange, puis prenez-la rapidement et mettez-la dans l'encoche bleue.");
                }
                else if (_settings.CurrentLanguage == Language.German)
                {
                    SetHints("Ich musste das Labor mit Strom versorgen, um die Tür öffnen zu können.", "Da muss es einen Trick mit den blauen und orangefarbenen Fassungen geben.", "Platziere die Kugel in der orangefarbenen Fassung, dann nimm sie schnell heraus und platziere sie in der blauen Fassung.");
                }
                else if (_settings.CurrentLanguage == Language.Spanish)
                {
                    SetHints("Tenía que conseguir electricidad en el laboratorio para abrir la puerta.", "Debe haber un truco con la ranura naranja y la azul.", "Coloca el orbe en la ranura naranja y después sácalo rápidamente y colócalo en la ranura azul.");
                }
                else if (_settings.CurrentLanguage == Language.Russian)
                {
                    SetHints("Мне нужно включить электричество в лаборатории, чтобы открыть дверь", "Тут, верно, какая - то хитрость вот с этими гнездами – синим и оранжевым", "Поместите сферу в оранжевое отверстие, а потом быстро выньте и вставьте в синее");
                }
                else if (_settings.CurrentLanguage == Language.Portuguese)
                {
                    SetHints("Eu precisava de energia para abrir a porta.", "Deve dar para fazer alguma coisa com os encaixes azul e laranja.",
                        "Coloque o orbe no encaixe laranja, depois retire - o rapidamente e coloque no azul.");
                }
            }
        }

        // This is a separate if, not part of the chain, so it runs after the chain has finished.
        // When labDoorOpen is true, the opening stage fails on its own door test and the inner
        // check above skips. That makes this block the only one that calls SetHints for an open
        // door.
        if (GameProgress.current.labDoorOpen)
        {
            if (_settings.CurrentLanguage == Language.English)
            {
                // Example: with the door open, these lines are set whatever the key and slot flags
                // hold, and they point the player out of the lab and back to Lily.
                SetHints("I had powered the lab just enough to open the door.", "I need to get back to Lily.", "Exit the lab.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("J'ai suffisamment alimenté le laboratoire pour ouvrir la porte.\u00A0", "Je dois rejoindre Lily.\u00A0", "Sortez du laboratoire.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Das Labor hatte jetzt gerade genug Energie, um die Tür zu öffnen.", "Ich muss zurück zu Lily.", "Verlasse das Labor.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("He conseguido la energía suficiente en el laboratorio para abrir la puerta.", "Tengo que volver con Lily.", "Sal del laboratorio.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Я запитал лабораторию энергией ровно настолько, сколько требовалось для открытия двери", "Нужно вернуться к Лили",
                    "Выйдите из лаборатории");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O laboratório teve energia o suficiente para abrir a porta.", "Preciso voltar para casa.", "Saia do laboratório.");
            }
        }
    }

    /// <summary>
    /// Update the hint text when outside the lab.
    /// </summary>
    private void InOutsideLab()
    {
        // No progress flag is read here: the text depends only on the language, so the same three
        // hints come back however far the lamp puzzle has gone. As in the lab, an unlisted
        // language leaves the previous hints unchanged.
        if (_settings.CurrentLanguage == Language.English)
        {
            // The English third hint joins two steps in one string. Tapping lamps moves the puzzle
            // on, and the blue lamp should open the exit only while a path off its island remains.
            SetHints("I needed to find where the lab was being powered from.", "These lamps looked interesting.", "Tap the lamps to progress. Tap the blue lamp to open the exit but leave a way off the island it is on.");
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            SetHints("Je dois trouver depuis où le laboratoire est alimenté.», «\u00A0Ces lampes sont intrigantes.", "Touchez les lampes pour avancer." +
                                                                                                                  "Touchez la lampe bleue pour ouvrir la porte",
                                                                                                                  "mais conservez un chemin pour quitter l'île sur laquelle elle se trouve.");
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            SetHints("Ich musste die Energiequelle des Labors finden.", "Diese Lampen sahen interessant aus.", "Tippe auf die Lampen, um fortzufahren. Tippe auf die blaue Lampe, um die Ausgangstür zu öffnen, aber belasse einen Rückweg von der Insel.");
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            SetHints("Tenía que encontrar el lugar que proporcionaba energía al laboratorio.", "Esas lámparas parecían interesantes.", "Toca las lámparas para avanzar. Toca la lámpara azul para abrir la salida pero deja un camino hasta la isla en la que está.");
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            SetHints("Мне нужно найти источник энергии, от которого питалась лаборатория", "Эти светильники выглядят любопытно", "Коснитесь светильников, чтобы продвинуться дальше." +
                "" +"Коснитесь синего светильника, чтобы открыть выход, но оставьте путь к отступлению с островка, на котором он находится");
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            SetHints("Eu precisava descobrir de onde vem a energia do laboratório.", "Essas lâmpadas pareciam interessantes.", "Toque nas lâmpadas para avançar." +
                                                                                                                             "Toque na lâmpada azul para abrir a saída, mas deixando um caminho para sair da ilha");
        }
    }

    /// <summary>
    /// Update the hint text when doing the swamp bridge puzzle.
    /// </summary>
    private void InSwampBridgePuzzle()
    {
        // As outside the lab, only the language decides the text. No puzzle state is checked, so
        // the bridge positions the hint talks about are never read here, and the hints do not
        // change as bridges move.
        if (_settings.CurrentLanguage == Language.English)
        {
            // The English third hint names the order to keep: the bottom-left bridge must be up
            // before the blue lamp is pressed. This restates for this puzzle the outside-lab
            // advice to leave a way off the blue lamp's island.
            SetHints("More lily pads and more lamps ...", "The blue lamp would open the door but I needed a way to the exit.", "Make sure the bottom left bridge is up before pressing the blue lamp.");
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            SetHints("Encore des nénuphars et des lampes...", "La lampe bleue ouvre la porte, mais je dois trouver une façon d'atteindre la sortie.", "Assurez-vous que le pont en bas à gauche soit là avant de toucher la lampe bleue.");
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            SetHints("Noch mehr Blumenfelder und Lampen ...", "Die blaue Lampe würde die Tür öffnen, aber ich musste auf den Rückweg achten.", "Achte darauf, dass die untere linke Brücke oben ist, bevor du die blaue Lampe antippst.");
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            SetHints("Más nenúfares y más lámparas...", "La lámpara azul abría la puerta pero necesitaba un camino hasta la salida.", "Asegúrate de que el puente de la parte inferior de la izquierda está levantado antes de tocar la lámpara azul.");
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            SetHints("Снова листья лилий и снова светильники…", "Синий светильник открывает дверь, но мне еще нужно уйти с островка", "Прежде чем нажать на синий светильник, убедитесь, что левый нижний мост поднят.");
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            SetHints("Mais vitórias-régias e lâmpadas...", "A lâmpada azul abriria aquela porta, mas preciso encontrar uma saída.", "Deixe a ponte inferior esquerda levantada antes de clicar na lâmpada azul.");
        }
    }

    /// <summary>
    /// Update the hint text when in the Merr area.
    /// </summary>
    private void InMerrArea()
    {
        // Six stages are tested in story order, and the first true test wins. Each test after the
        // first pairs one flag that must be set with the next one that must still be clear.
        // Checked case by case, every flag combination lands in one branch. A false metMerr always
        // gives this first stage. With metMerr true, the chain walks the reunion, bridge, glove
        // and portal flags until one is clear, or reaches the last stage if all are set.
        if (!GameProgress.current.metMerr)
        {
            // Before Merr has been met, the hints only send the player across the bridge toward
            // the shrine.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("What a strange place.", "I guess I should explore.", "Cross the bridge and walk towards the shrine");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Quel endroit étrange.", "Je ferais mieux d'explorer.", "Traversez le pont et avancez vers le sanctuaire.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Was für ein seltsamer Ort.", "Ich sollte mich hier wohl mal umsehen.", "Überquere die Brücke und gehe auf den Schrein zu.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Qué lugar tan extraño.", "Supongo que debería explorar.", "Cruza el puente y camina hacia el santuario");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Какое странное место", "Надо бы тут все исследовать", "Перейдите по мосту и идите к святилищу");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Mas que lugar estranho.", "Acho que eu devia explorar.", "Cruze a ponte para seguir rumo ao templo.");
            }
        }
        else if (GameProgress.current.metMerr && !GameProgress.current.SynovoAndLilyReunited)
        {
            // metMerr is already known to be true here, because the first branch failed. This
            // stage holds until SynovoAndLilyReunited is set, and its hints send the player after
            // Merr into the shrine.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("What a strange creature. Can I trust him?", "Maybe he knew a way to power the lab machine?", "Follow Merr into the Shrine.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Quelle étrange créature.Puis - je lui faire confiance ?",
                    "Il sait peut - être comment alimenter la machine du laboratoire.", "Suivez Merr dans le sanctuaire.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Was für eine seltsame Kreatur. Kann ich ihm vertrauen?", "Vielleicht weiß er, wie man die Maschine im Labor mit Strom versorgt?", "Folge Merr zum Schrein.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Qué criatura tan extraña. ¿Puedo confiar en él?", "Quizá sepa cómo obtener energía para la máquina del laboratorio.", "Sigue a Merr hasta el santuario.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Что за странное создание. Можно ли ему доверять?", "Быть может, ему известно, как подать энергию к машине в лаборатории?", "Следуйте за Мерром в Святилище");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Mas que criatura estranha. Será que é confiável?", "Será que ele sabe como chegar ao gerador do laboratório?", "Siga Merr até o templo.");
            }
        }
        else if (GameProgress.current.SynovoAndLilyReunited && !GameProgress.current.MonsterBridgeBroke)
        {
            // This test does not look at metMerr, but a false metMerr never gets this far because
            // the first branch takes it. Example: with metMerr and SynovoAndLilyReunited set and
            // MonsterBridgeBroke clear, the code lands here and the hints say to chase Merr to the
            // lab.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("We had to go stop Merr!", "He must be on his way to the lab we arrived in!", "Chase Merr to the Lab.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Nous devons arrêter Merr!", "Il doit être en route vers le laboratoire par lequel nous sommes arrivés!", "Poursuivez Merr jusqu'au laboratoire.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Wir mussten Merr aufhalten!", "Er muss auf dem Weg ins Labor sein!", "Merr zum Labor folgen.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("¡Tenemos que ir a detener a Merr!", "¡Debe estar de camino al laboratorio al que llegamos!", "Persigue a Merr hasta el laboratorio.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мы должны остановить Мерра!", "Наверное, он идет в лабораторию, где мы были!", "Проследите за Мерром до лаборатории");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A gente tinha que impedir o Merr!", "Ele deve estar a caminho do laboratório em que chegamos!", "Siga Merr até o laboratório.");
            }
        }
        else if (GameProgress.current.MonsterBridgeBroke && !GameProgress.current.gotLilyGlove)
        {
            // Reached once MonsterBridgeBroke is set and gotLilyGlove is still clear. The
            // second-stage test runs first, so if SynovoAndLilyReunited were still clear, a set
            // bridge flag would show the follow-Merr hints instead of these.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("Dad had gone to stop the bad guy!", "The bad guy came from inside that building.", "Enter the shrine.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Papa est allé arrêter le méchant!", "Le méchant est venu de ce bâtiment.", "Entrez dans le sanctuaire.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Dad ist los, um den fiesen Kerl aufzuhalten!", "Der fiese Kerl ist aus dem Gebäude da gekommen.", "Betritt den Schrein.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("¡Papá ha ido a detener al malo!", "El malo salió de ese edificio.", "Entra al santuario.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Папа ушел, чтобы остановить плохого парня!", "Плохой парень появился из этого здания", "Войдите в святилище");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Meu pai foi impedir o cara mau!", "O cara mau veio de dentro daquele lugar ali.", "Entrar no templo.");
            }
        }
        else if (GameProgress.current.gotLilyGlove && !GameProgress.current.portalOverMonsterOpen)
        {
            // The glove stage lasts until portalOverMonsterOpen is set. Its hints tell the player
            // to use the glove on the monster's fog.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had to try and save my Dad!", "The fog from the monster makes you see what you want.", "Use the glove on the fog.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois aller sauver papa\u00A0!", "Le gaz du monstre montre ce qu'on veut voir.", "Utilisez le gant sur le gaz.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich musste meinen Dad retten!", "Das Monstergas lässt dich sehen, was du dir wünschst.", "Benutze den Handschuh für das Gas.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("¡Tenía que intentar salvar a papá!", "La neblina del monstruo te hace ver lo que quieres.", "Usa el guante en la neblina.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Я должна постараться спасти моего папу!", "Туман, исходящий от этого чудовища заставляет вас видеть то, что вы хотите видеть", "Примените к туману перчатку");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que salvar meu pai!", "A névoa do monstro faz você ver o que você deseja ver.", "Use a luva na névoa.");
            }
        }
        else if (GameProgress.current.portalOverMonsterOpen)
        {
            // This last stage tests portalOverMonsterOpen alone, but every earlier branch must
            // fail first. It is therefore reached only when metMerr, SynovoAndLilyReunited,
            // MonsterBridgeBroke, gotLilyGlove and the portal flag are all set. A set portal flag
            // with the bridge broken and gotLilyGlove clear still shows the enter-the-shrine hints
            // from the fourth branch.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The portal was open, I just needed the fog to go through.", "Maybe a squeeze could help?", "Push the monster's stomach.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Le portail est ouvert. J'ai besoin du gaz pour le franchir.\u00A0", "Peut-être qu'un peu de pression fera l'affaire.\u00A0", "Appuyez sur le ventre du monstre.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Das Portal war geöffnet, ich musst das Gas nur hindurchziehen lassen.", "Vielleicht hilft ein bisschen Druck ? ", "Schlage auf den Bauch des Monsters.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("El portal estaba abierto, solo necesitaba la neblina para atravesarlo.", "Quizá un apretón sirva de algo.", "Presiona el estómago del monstruo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Портал открыт, но, прежде чем туда войти, надо пройти сквозь туман", "Может, нажать?", "Нажмите на живот чудовища");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O portal estava aberto, eu só precisava lançar a névoa através dele.", "Será que um apertão resolve isso?", "Aperte a barriga do monstro.");
            }
        }
    }


    /// <summary>
    /// Update the hint text when in the shrine.
    /// </summary>
    private void InShrine()
    {
        // Eight shrine stages are tested in order, and the first true test wins. This one needs
        // the glove, the crystal in hand and the crystal in Merr's machine all to be false.
        // Checked case by case, every flag combination reaches one branch: once any of these three
        // is set, the later tests sort by crystal, then screwdriver and flower, then hat and
        // attack.
        if (!GameProgress.current.hasGlove && !GameProgress.current.hasShrineCrystal && !GameProgress.current.crystalInMerrMachine)
        {
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("Merr was busy working away on his machine. Maybe I should look around?", "It looked like some of Arthur's belongings were here...", "Pick up the glove.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Merr travaille sur sa machine.Je devrais explorer les lieux.", "Des affaires d'Arthur se trouvent ici...\u00A0", "Prenez le gant.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Merr war mit seiner Maschine beschäftigt. Vielleicht sollte ich mich ein bisschen umsehen?", "Es sah so aus, als wären ein paar von Arthurs Habseligkeiten hier ...", "Heb den Handschuh auf.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Merr estaba ocupado trabajando duro en su máquina. ¿Quizá debería investigar un poco?", "Parecía que había algunas pertenencias de Arthur por aquí...", "Recoge el guante.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мерр занят машиной. Может, мне следует осмотреться?", "Похоже, тут были кое - какие вещи Артура…", "Возьмите перчатку");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Merr estava ocupado, trabalhando na própria máquina. Talvez eu devesse investigar o lugar?", "Parece que havia algumas coisas do Arthur aqui...", "Pegue a luva.");
            }
        }
        else if (GameProgress.current.hasGlove && !GameProgress.current.hasShrineCrystal)
        {
            // This stage does not test crystalInMerrMachine or any later flag. Holding the glove
            // without the crystal in hand therefore shows the blue-light hints even when, say,
            // hasScrewdriver is also set, because this branch comes first.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The walls were full of interesting things.", "That blue light looked interesting.", "Use the glove on the blue light.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Les murs sont très intéressants.", "La lueur bleue est intrigante.", "Utilisez le gant sur la lueur bleue.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("An den Wänden sah man viele interessante Dinge.", "Das blaue Licht sah interessant aus.", "Benutze den Handschuh beim blauen Licht.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Las paredes estaban llenas de cosas interesantes.", "Esa luz azul parecía interesante.", "Usa el guante en la luz azul.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("На стенах полно интересных вещей.", "Это синее свечение выглядит любопытно", "Примените перчатку к синему свечению");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("As paredes estavam cheias de coisas interessantes.", "Aquela luz azul parecia interessante.", "Use a luva na luz azul.");
            }
        }
        else if (GameProgress.current.hasShrineCrystal && !GameProgress.current.crystalInMerrMachine)
        {
            // The crystal is in hand but not yet in the machine. hasGlove is not tested here, and
            // the English instruction has the player put the glove holding the crystal into the
            // machine slot.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had the crystal. But where to put it?", "Maybe the machine was like the one in Arthur's room?", "Place the glove with the crystal into the machine slot.");

            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("J'ai le cristal. Où vais-je le mettre\u00A0?", "La machine est peut-être semblable à celle de la chambre d'Arthur ?", "Mettez le gant avec le cristal dans l'encoche de la machine.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich hatte den Kristall. Aber wohin damit?", "Vielleicht ähnelte die Maschine der in Arthurs Zimmer?", "Platziere den Handschuh mit dem Kristall im Maschinensteckplatz.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía el cristal. ¿Pero dónde lo tenía que poner?", "¿Y si la máquina era como la de la habitación de Arthur?", "Coloca el guante con el cristal en la ranura de la máquina.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("У меня есть кристалл. Но как его применить?", "Может, эта машина такая же, как и в комнате Артура?", "Поместите перчатку с кристаллом в гнездо в машине");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Peguei o cristal. Mas onde colocá-lo?", "Talvez a máquina fosse igual aquela no quarto do Arthur.", "Coloque a luva com o cristal no encaixe da máquina.");
            }
        }
        else if (GameProgress.current.crystalInMerrMachine && !GameProgress.current.flowerStabbed && !GameProgress.current.hasScrewdriver)
        {
            // From this branch on, crystalInMerrMachine is always true: with it clear, the first
            // three branches between them take every combination of the glove and crystal flags.
            // This stage needs the screwdriver not yet taken and the plant not yet stabbed. With
            // the screwdriver held, the next branch matches instead.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The machine was powered but I must be missing something.", "Maybe some tools could help?", "Pick up the screwdriver.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("La machine est alimentée mais il manque quelque chose.", "Des outils pourraient être utiles.", "Prenez le tournevis.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Die Maschine hatte jetzt Energie, aber ich musste etwas übersehen haben.", "Vielleicht wären ein paar Werkzeuge hilfreich?", "Heb den Schraubenzieher auf.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La máquina tenía energía, pero me faltaba algo.", "Quizá podría ayudarme de algunas herramientas.", "Recoge el destornillador.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Машина получает питание, но чего-то все-таки не хватает", "Может, нужны еще инструменты ? ", "Возьмите отвертку");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A máquina estava ligada, mas faltava algo.", "Será que alguma das ferramentas poderia ser útil ? ", "Pegue a chave de fenda.");
            }
        }
        else if (GameProgress.current.hasScrewdriver && !GameProgress.current.flowerStabbed)
        {
            // crystalInMerrMachine is left out of this test because the earlier branches already
            // guarantee it. This branch covers holding the screwdriver while the plant is still
            // whole, and its hints point the screwdriver at the water-filled plant.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("Dad's machine needed water to keep it cool. I wonder if this was the same?", "That plant looked like it was full of water.", "Stab the plant with the screwdriver.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("La machine de papa a besoin d'eau pour refroidir. Je me demande si celle-là aussi.", "La plante semble être gorgée d'eau.", "Plantez le tournevis dans la plante.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Dads Maschine brauchte Kühlwasser. Ich frage mich, ob es sich hier genauso verhält?", "Die Pflanze sah aus, als wäre sie voller Wasser.", "Stich die Pflanze mit dem Schraubenzieher.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La máquina de papá necesitaba agua para enfriarse. Me pregunto si esta era igual.", "Parecía que esa planta estaba llena de agua.", "Clava el destornillador en la planta.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Папиной машине нужна была вода для охлаждения.С этой, думаю, то же самое ? ", "Это растение выглядит очень сочным", "Проткните растение отверткой");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A máquina do meu pai precisava de água para ser refrigerada.Talvez esta também precise?", "Aquela planta parecia estar cheia de água.", "Fure a planta com a chave de fenda.");
            }
        }
        else if (GameProgress.current.flowerStabbed && !GameProgress.current.hatOnStand)
        {
            // Stabbing the plant moves the shrine on whatever hasScrewdriver holds. This stage
            // lasts until the hat is on the stand. It does not test merrAttacked, so a set
            // merrAttacked with hatOnStand clear still shows the hat hints, because this branch
            // comes before the last one.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The water was very pretty but what was its purpose?", "The stand must have something to do with it.", "Use the hat on the stand.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Le bassin est très joli, mais qu'en faire\u00A0?", "Le piédestal doit avoir un rapport.", "Posez le chapeau sur le piédestal.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Das Wasser war ja sehr hübsch, aber was für einen Zweck hatte es?", "Die Tribüne musste etwas damit zu tun haben.", "Benutze die Mütze bei der Tribüne.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("El agua era muy bonita, ¿pero para qué servía?", "El soporte debe estar relacionado de alguna manera.", "Usa la boina en el soporte.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Вода была чудесная, но зачем она ?", "Вот эта стойка должна быть как-то с этим связана", "Примените кепку к стойке");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A água era cristalina, mas qual seria o propósito dela?", "O suporte deve ter algo a ver com isso.", "Use o chapéu no suporte.");
            }
        }
        else if (GameProgress.current.flowerStabbed && GameProgress.current.hatOnStand && !GameProgress.current.merrAttacked)
        {
            // With the plant stabbed and the hat on the stand, the hints ask for the pattern seen
            // in the water to be entered on the flower dials. This lasts until merrAttacked is
            // set.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("Those symbols in the water looked familiar.", "Maybe I could copy those symbols somewhere...", "Enter the water pattern into the flower dials.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Les symboles dans l'eau me disent quelque chose.\u00A0", "Je pourrais peut-être utiliser ces symboles quelque part.", "Saisissez le motif sur le cadran en fleurs.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Diese Symbole im Wasser kamen mir bekannt vor.", "Vielleicht könnte ich die Symbole irgendwohin kopieren?", "Übertrage das Wasser-Muster auf die Blumen-Zifferblätter.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Esos símbolos en el agua me resultaban familiares.", "Quizá podría copiar esos símbolos en otra parte...", "Introduce el patrón del agua en los diales de flores.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Эти знаки в воде выглядят знакомо", "Может, я смогу повторить их последовательность…", "Перенесите последовательность на цветочные диски");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Os símbolos na água pareciam familiares.", "Talvez eu possa usar o padrão deles em algum lugar...", "Insira o padrão nas flores da parede.");
            }
        }
        else if (GameProgress.current.merrAttacked)
        {
            // The closing stage needs merrAttacked. Because earlier branches come first, it shows
            // only once crystalInMerrMachine, flowerStabbed and hatOnStand are also set. Its hints
            // then send the player out of the shrine.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I can't believe Merr turned on me like that.", "It's possible he did the same to my father.", "Exit the shrine.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je n'en reviens pas que Merr se soit retourné contre moi.\u00A0", "Il a sans doute fait la même chose à papa.", "Sortez du sanctuaire.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich kann nicht glauben, das Merr mich angegriffen hat.", "Vielleicht ist meinem Vater dasselbe passiert.", "Verlasse den Schrein.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("No puedo creer que Merr se haya puesto en mi contra de esa manera.", "Es posible que ocurriera lo mismo con mi padre.", "Sal del santuario.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Просто не верится, что Мерр просто так напал на меня", "Возможно, он и с моим отцом так поступил", "Покиньте святилище");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Não acredito que Merr me traiu assim.", "Talvez ele tenha feito o mesmo com meu pai.", "Saia do templo.");
            }
        }
    }
}
