/*
 * Stand-in for the WAPI script that the app injects into the WhatsApp Web page (shipped beside the
 * app as wapi.js). It defines window.WAPI, whose functions ask the page's own server (the
 * WhatsApp Web stand-in, Program.cs) with synchronous requests on same-origin URLs and return
 * plain values and arrays, as Selenium hands them back to the app.
 */
window.WAPI = (function () {
    function call(method, url, body) {
        var request = new XMLHttpRequest();
        request.open(method, url, false);
        request.setRequestHeader('Content-Type', 'application/json');
        request.send(body === undefined ? null : JSON.stringify(body));
        if (request.status !== 200)
            throw new Error(method + ' ' + url + ': ' + request.status);
        return JSON.parse(request.responseText);
    }

    return {
        // the page's server answers: the page is signed in
        isLoggedIn: function () { return Array.isArray(call('GET', '/api/contacts')); },
        // [{id: 'NUMBER@c.us', number, name}]
        getAllContacts: function () { return call('GET', '/api/contacts'); },
        // [{id: '...@g.us', name, members}]
        getAllGroups: function () { return call('GET', '/api/groups'); },
        checkNumberStatus: function (id) { return call('GET', '/api/check?id=' + encodeURIComponent(id)).ok; },
        sendMessageToID: function (id, text) { return call('POST', '/api/send', { id: id, text: text }).ok; },
        sendFile: function (base64, id, name, caption) {
            return call('POST', '/api/sendfile', { id: id, name: name, caption: caption, data: base64 }).ok;
        },
        // [{id, from: {id, number, name}, text, type, time (Unix seconds)}], each handed out once
        getNewMessages: function () { return call('GET', '/api/messages'); }
    };
})();
